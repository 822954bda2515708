using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Stores the screens the user is navigating through as a stack, so the back() metod know what screen go to.
/// Can be used disabling the special cases (when the main screen is on the stack, none can remove it) as a general stack.
/// </summary>
public class ContentStack : MonoBehaviour 
{	
	/// <summary>
	/// The Stack bottomline element, it cannot be removed.
	/// </summary>
	public ContentController mainScreen;
	
	/// <summary>
	/// Each screen must be declared in this way, the indexes used to show the screen are related with the indexes of the elements in this array.
	/// </summary>
	public ContentController[] screens;
	
	/// <summary>
	/// If this property is disabled the behaviour of this class changes and treats the stack as a general one, not being accessed with the special cases.
	/// </summary>
	public bool remember;
	
	private Stack stack;
	
	public static event Action<string,string> OnScreenChanged;
	public static event Action<ContentStack,string> OnScreenChangedStack;
		
	/// <summary>
	/// The main screen goes in first and stays at the bottom, because Pop never removes it.
	/// </summary>
	private void Awake()
	{
		//Retrieve the stack if exists
		if(stack == null)
			stack = new Stack();
		
		//Push the main screen to initialize the stack
		Push(mainScreen);
	}
	
	/// <summary>
	/// Sent by ContentManager to every registered camera; only the one whose GameObject matches
	/// acts on it.
	/// </summary>
	private void OnCameraChanged(GameObject go)
	{
		//Do nothing if received message doesnÂ´t refer to manager GameObject
		if(gameObject != go) return;

		// Without remember, each time this camera comes back the history starts over with only the
		// main screen.
		if(!remember)
		{
			//Restart stack as a new one
			stack = new Stack();
			Push(mainScreen);
		}

		//If exists screens to show, restore the last one activating it
		if(stack.Count > 1)
		{
			Peek().Activate();
		}
	}
	/// <summary>
	/// Manages all the show method calls. Activates the screen on the top of the stack and deactivates the screen that goes to the bottom.
	/// </summary>
	public void ShowFirstScreen()
	{
		ShowScreen(0);
	}
	
	public void ShowSecondScreen()
	{
		ShowScreen(1);
	}
	
	public void ShowThirdScreen()
	{
		ShowScreen(2);
	}
	
	public void ShowFourthScreen()
	{
		ShowScreen(3);
	}
	
	public void ShowFifthScreen()
	{
		ShowScreen(4);
	}

	public void ShowFirstScreenAccumulative()
	{
		ShowScreen(0, true);
	}
	
	public void ShowSecondScreenAccumulative()
	{
		ShowScreen(1, true);
	}
	
	public void ShowThirdScreenAccumulative()
	{
		ShowScreen(2, true);
	}
	
	public void ShowFourthScreenAccumulative()
	{
		ShowScreen(3, true);
	}
	
	public void ShowFifthScreenAccumulative()
	{
		ShowScreen(4, true);
	}
	
	/// <summary>
	/// Method that deactivates the screen on the top of the stack and activates the next screen. Implements cancel button logic.
	/// </summary>
	public void Back()
	{
		string s_old = Peek().name;
		
		//If the element on the stack is the main screen nothing needs to be done
		if(mainScreen == Peek())
			return;

		//Pop & deactivate the element on the top and activate the next element in the stack
		ContentController c = Pop();
		c.Deactivate();
	
		// After an accumulative show the lower screen is still active, so it is only activated
		// when it is off.
		if(!Peek().gameObject.active)
		{
			Peek().Activate();
		}

		//Report the change to external objects such as menu buttons
		if(OnScreenChanged != null)	OnScreenChanged(s_old, Peek().name);
		if(OnScreenChangedStack != null) OnScreenChangedStack(this,Peek().name);
	}

	/// <summary>
	/// Manages the different types of "shows". Not accumulative (normal mode) deactivates the current screen and accumulative just stacks it without removing.
	/// </summary>
	/// <param name="index">
	/// Screen index that is going to be activated.<see cref="System.Int32"/>
	/// </param>
	/// <param name="accumulative">
	/// Type of showing, if accumulative is true will be stacking the current screen. <see cref="System.Boolean"/>
	/// </param>
	private void ShowScreen(int index, bool accumulative = false)
	{
		if(index < screens.Length && screens[index] != null)
		{
			//DEACTIVATION MADE HERE! Thanks to Show() deactivate logic
			Show(screens[index], accumulative);
		}
	}
		
	/// <summary>
	/// Deactivates the content on the top of the stack and activates the next screen if the stack count is greater than 1 to prevent bugs in the menu flow. Stack the new screen reported as parameter.
	/// </summary>
	/// <param name="t">
	/// Screen to activate <see cref="ContentController"/>
	/// </param>
	/// <param name="accumulative">
	/// Type of showing, if accumulative is true will be stacking the current screen. <see cref="System.Boolean"/>
	/// </param>
	private void Show(ContentController t, bool accumulative)
	{
		string s_old = string.Empty;
		
		if(stack.Count > 0 && !accumulative)
		{
			//The screen reported as parameter is already activated
			if(stack.Peek() == t)
			{
				return;
			}
			
			s_old = Peek().name;
			
			//Deactivate the screen used to launch the new show order
			Peek().Deactivate();
		}
		
		//Push new element on the stack, activate it and report the change to external objects such as menu buttons
		Push(t);
		t.Activate();
		if(OnScreenChanged != null) OnScreenChanged(s_old, t.name);
		if(OnScreenChangedStack != null) OnScreenChangedStack(this, t.name);
	}
	
	/// <summary>
	/// Adds an element to the stack. If the receiving screen is already on the stack, after the operation it will be placed on the top.
	/// </summary>
	/// <param name="t">
	/// The screen to push at the top of the stack. <see cref="ContentController"/>
	/// </param>
	private void Push(ContentController t)
	{	
		//The element is already on the top of the stack
		if(stack.Count > 0 && t == Peek()) 
		{
			return;
		}
		
		//1ยบ Add the reported element in case it didnt exist
		if(!stack.Contains(t))
		{
			stack.Push(t);
		}
		else//The element is already contained somewhere inside the stack, bring it to the top deactivating what's above it
		{
			//If is on the stack but wrong position, we need to deactivate all between it and the top. Stack only supports Pop() method :(
			ContentController popped = Pop();
			// Pop returns null when it reaches the main screen, which ends the loop even when t is
			// not found.
			while(popped != t && popped != null ) //ONCE FOUND JUST PUSH IT!
			{
				popped.Deactivate();
				popped = Pop();
			}

			//2ยบ This time add the reported element
			stack.Push(t);
		}
	}
	
	/// <summary>
	/// Gets the element at the top of the stack.
	/// </summary>
	/// <returns>
	/// The element at the top of the stack. <see cref="ContentController"/>
	/// </returns>
	private ContentController Peek()
	{
		return (ContentController) stack.Peek();
	}
	
	/// <summary>
	/// Pop this instance. If the element on the top is not the main screen it returns and removes the element at the top of the stack.
	/// </summary>
	private ContentController Pop()
	{
		if(mainScreen == Peek())
		{
			return null;
		}
		else
		{
			return (ContentController) stack.Pop();
		}
	}
}
