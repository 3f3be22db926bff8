/*
 * Maps game moments to placement key strings. Fixed keys come from the public constants or from
 * the enum lookup table. Level-specific and badge-specific keys are built by inserting the level
 * number or badge type into a private format pattern.
 */
using System.Collections.Generic;

namespace CRM.Placement
{
    public static class PlacementType
    {
        public const string BACK_TO_MAP = "back_to_map";
        public const string GAME_END = "game_end";
        public const string GAME_LAUNCH = "game_launch";
        public const string MAP_READY = "map_ready";
        public const string OUT_OF_CURRENCY = "out_of_currency";
        public const string OUT_OF_LIVES = "out_of_lives";
        public const string PLAY_SCREEN = "play_screen";
        /// <summary>
        /// MapBadgeClick("sale") produces this same string, so both paths give one key for a sale
        /// badge click.
        /// </summary>
        public const string CLICK_SALE = "map_badge_click_sale";
        public const string END_OF_CONTENT = "end_of_content";
        public const string MAP_SALE = "map_sale";

        private const string ROUND_LOST_LEVEL_FORMAT = "round_lost_level_{0}";
        private const string ROUND_WON_LEVEL_FORMAT = "round_won_level_{0}";
        private const string MAP_BADGE_CLICK_FORMAT = "map_badge_click_{0}";

        /// <summary>
        /// Each enum member listed here resolves to one constant; a member missing from this table
        /// makes FromBasicType throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<BasicPlacementType, string> basicTypeMap = new Dictionary<BasicPlacementType, string>
        {
                { BasicPlacementType.BackToMap, BACK_TO_MAP },
                { BasicPlacementType.GameEnd, GAME_END },
                { BasicPlacementType.GameLaunch, GAME_LAUNCH },
                { BasicPlacementType.MapReady, MAP_READY },
                { BasicPlacementType.OutOfCurrency, OUT_OF_CURRENCY },
                { BasicPlacementType.OutOfLives, OUT_OF_LIVES },
                { BasicPlacementType.PlayScreen, PLAY_SCREEN },
                { BasicPlacementType.SalePressed, CLICK_SALE },
                { BasicPlacementType.EndOfContent, END_OF_CONTENT },
            { BasicPlacementType.MapSale, MAP_SALE },
        };

        public static string FromBasicType(BasicPlacementType type)
        {
            return basicTypeMap[type];
        }

        /// <summary>
        /// The level number is inserted as decimal text; for example, RoundLostLevel(12) gives
        /// "round_lost_level_12" and RoundWonLevel(12) gives "round_won_level_12".
        /// </summary>
        public static string RoundLostLevel(int level)
        {
            return string.Format(ROUND_LOST_LEVEL_FORMAT, level);
        }

        public static string RoundWonLevel(int level)
        {
            return string.Format(ROUND_WON_LEVEL_FORMAT, level);
        }

        /// <summary>
        /// The type string is inserted unchanged; a null type gives "map_badge_click_" because
        /// string.Format writes null arguments as empty text.
        /// </summary>
        public static string MapBadgeClick(string type)
        {
            return string.Format(MAP_BADGE_CLICK_FORMAT, type);
        }
    }
}
