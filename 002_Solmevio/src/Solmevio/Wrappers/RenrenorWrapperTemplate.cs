using UnityEngine;

namespace Solmevio.Wrappers
{
	/// <summary>
	/// Base class for the Wrappers that are wanted to interact between Android and Unity using java methods.
	/// </summary>
	/// <typeparam name="T">The Wrapper Class that is calling the RenrenorWrapperTemplate.</typeparam>
	public abstract class RenrenorWrapperTemplate<T> where T : RenrenorWrapperTemplate<T>
    , new()
	{
		static private AndroidJavaClass m_pWrapper = null;
		static public AndroidJavaClass Wrapper
		{
			get
			{
				// The Java class is created once per wrapper type T on first use; the static field
				// is separate for each closed generic type.
				if (m_pWrapper == null)
				{
                    // A throwaway instance is built only to read the class name, which is why T
                    // needs a public parameterless constructor.
                    var pType = new T();
                    var sClassName = pType.GetClassName();
                    m_pWrapper = new AndroidJavaClass(sClassName);
				}
				return m_pWrapper;
			}
			set
			{
				m_pWrapper = value;
			}
		}		

        /// <summary>
        /// Gets the name of the class of the Wrapper as a string to get AndroidJavaClass.
        /// </summary>
        /// <returns>The name of the class of the Wrapper as a string.</returns>
        protected abstract string GetClassName ();
	}
}
