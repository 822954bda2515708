/// <summary>
/// Lets an item carry its own previous and next links, as a node of a doubly linked list.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev
	{
		get;
		set;
	}
	T next
	{
		get;
		set;
	}
}
