/// <summary>
/// The framework's scroll view: NGUI's UIScrollView as it is, under the name the UI prefabs use.
/// </summary>
public class UIRenrenorScrollView : UIScrollView
{
}
