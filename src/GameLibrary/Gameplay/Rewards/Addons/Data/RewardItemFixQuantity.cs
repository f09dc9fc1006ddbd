/*
 * Reward base with a set Quantity, 50 by default; ComputeQuantity returns that amount, or twice it
 * when doubling is requested, e.g. 50 becomes 100.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
	using Core.Data;
	using Core.Data.Attributes;
	using Core.Data.Container;
	using Core.App;
	using Core.SaveGame.Data;


	[DataClass("Reward Item Fix Quantity", 0u)]
	public abstract class RewardItemFixQuantity : RewardItem
	{
		[Data(name:"Quantity", defaultValue:50)]	public uint	Quantity;

        protected uint ComputeQuantity(bool _doubleQuantity)
        {
            return _doubleQuantity ? Quantity * 2 : Quantity;
        }
    }
}
