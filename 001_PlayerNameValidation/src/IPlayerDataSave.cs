/// <summary>
/// A keeper of one part of the player's progress: it saves that part on the device and hands it to
/// SaveDataManager for the server save (Serialize), and takes it back from a server save
/// (LoadFromJson).
/// </summary>
public interface IPlayerDataSave
{
	object Serialize();

	void LoadFromJson(object pData);

	void Save();

	void Clear();
}
