using static GameConfig;
using Model.Boosters;
using System.Linq;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Data model used to store information about each hints.
    /// </summary>
    public class BoosterHintConfig
    {

        public BoosterDefinition Definition;
        public GameObject Button;
        
        /// <summary>
        /// Gets the cost of the booster config.
        /// </summary>
        /// <value>The cost.</value>
        public int Cost
        {
			// This throws if the booster has no purchase entry in the config.
			get { return GlobalState.Instance.Config.boosters.purchaseInfo.First( x => x.boosterName == this.Definition.BoosterName).purchasePrice ;}
        }

		/// <summary>
		/// Gets the booster quantity of this booster config.
		/// </summary>
		/// <value>The quantity.</value>
		public int Quantity
		{
			// The owned count is cast from long to int.
			get { return (int)GlobalState.User.purchasables.boosters[Definition.BoosterName];}
        }
    }
}
