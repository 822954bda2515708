/// <summary>
/// Audio groups Music, Sfx and Master, numbered 0, 1 and 2.
/// </summary>
public enum SOUND_GROUP
{
	Music,
	Sfx,
	Master
}
