namespace MelriRia
{
	/// <summary>
	/// Payouts indexed by symbol, then by count less one.
	/// </summary>
	public interface IPayTable
	{
		int[][] tableData { get; }
		int lowPayoutThreshold { get; }
		int highPayoutThreshold { get; }
	}
}
