// Stands in for Stan's Assets "Android Native" billing (SA.Android.Vending.Billing): the purchase
// that the store hands back, with the receipt the game sends to its server for checking.
namespace SA.Android.Vending.Billing
{
	public class AN_Purchase
	{
		public string ProductId { get; set; }
		public string OriginalJson { get; set; }
		public string Signature { get; set; }
	}
}
