// Stand-in for the app store's in-app purchases: it answers unpaid. Only a test's own call to
// SetPaidForTest makes it answer paid.
namespace Store
{
	public static class InAppStore
	{
		internal static bool paid;

		public static void SetPaidForTest(bool answer) { paid = answer; }

		/// <summary>True when the product was paid for.</summary>
		public static bool Purchase(string productId) { return paid; }
	}
}
