/*
 * Abstract base for the game's tweak values, read under CONTEXT and SERIALIZATION_ROOT_NAME by
 * TweaksBackendAddon. Subclasses supply the ad skip time, and the time-to-currency conversions
 * default to a linear scale from 1 up to the full price.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Gameplay.Tweaks.Data
{
	[DataClass("Tweaks Data", 0, 0)]
	public abstract class TweaksData : DataContainer
	{
		public const string SERIALIZATION_ROOT_NAME = "-[root]-";
		public const string CONTEXT = "TweaksData";

		public abstract int GetVideoAdsSkipSeconds(int _pendingTime);

		public virtual uint Time2HardCurrencyConversion(uint _initialQuantity, int _initialTotalSeconds, int _pendingSeconds)
		{
			return ComputeLinearCostDiscount(_initialQuantity, _initialTotalSeconds, _pendingSeconds);
		}

		public virtual uint Time2SoftCurrencyConversion(uint _initialQuantity, int _initialTotalSeconds, int _pendingSeconds)
		{
			return ComputeLinearCostDiscount(_initialQuantity, _initialTotalSeconds, _pendingSeconds);
		}

		/// <summary>
		/// Price falls linearly with remaining time: price 101, total 100 s, 50 s pending gives 1 +
		/// 100*50/100 = 51, and 0 s pending gives 1. The subtraction is done in long, so a price of
		/// 0 does not wrap. A total of zero or less returns 1, and division rounds down.
		/// </summary>
		protected static uint ComputeLinearCostDiscount(uint _initialQuantity, int _initialTotalSeconds, int _pendingSeconds)
		{
			int MinCurrencyNeed4Skip = 1;
			long SlopCost = _initialQuantity - MinCurrencyNeed4Skip;
			if (_initialTotalSeconds <= 0)
				return (uint)MinCurrencyNeed4Skip;
			long Numerator = SlopCost * _pendingSeconds;

			return (uint)(MinCurrencyNeed4Skip + (Numerator / _initialTotalSeconds));
		}
	}
}
