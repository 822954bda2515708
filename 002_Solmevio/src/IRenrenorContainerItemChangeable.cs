/*
 * Lets listeners subscribe and unsubscribe Action callbacks for changes to the item.
 */
using System;
public interface IRenrenorContainerItemChangeable
{
	void AddOnItemChange(Action del);
	void RemoveOnItemChange(Action del);
}
