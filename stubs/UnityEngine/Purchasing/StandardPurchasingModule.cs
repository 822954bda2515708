// Stand-in for the Unity service: UnityEngine.Purchasing.StandardPurchasingModule. A desktop player sells
// through no app store (AppStore.NotSpecified).
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_pInstance;

		private StandardPurchasingModule()
		{
		}

		public AppStore appStore
		{
			get { return AppStore.NotSpecified; }
		}

		public static StandardPurchasingModule Instance()
		{
			return s_pInstance ?? (s_pInstance = new StandardPurchasingModule());
		}
	}
}
