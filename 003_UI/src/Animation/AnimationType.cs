using System.Collections.ObjectModel;
using UnityEngine;
using Util;

namespace Animation
{
	// Collection of every animation in the game (at least the ones that have their own animation controller)
	public enum AnimationType
	{
		/// <summary>
		/// The trailing numbers on these lines are the implicit values. Entries without an explicit
		/// value take the previous value plus one, so adding or removing a line shifts everything
		/// after it until the next explicit value. Stored or serialized values would then point at
		/// the wrong animation.
		/// </summary>
		None = -1,

		ScoreText, // 0
		FourComboPop, // 1

		YellowPowerUpExplosion = 2,
		SECONDUNUSEDANIMATION = 3, //AlwaysCloud

		BluePop, //4
		YellowPop, //5
		RedPop, //6
		GreenPop,//7
		PinkPop,//8
		PurplePop,//9

        #region Generic power up nonsense...
        // PowerUp stuff

        YellowPowerUpShooter, //10
		YellowPowerUpPop, //11

        ActivateStarBarStar, //12

		RainbowPop, //13, (original)

        StarOnMapNode, //14

        RockDeathParticle, //15
		CloudPuff, //16

        #region OLD POINTS MISSING

        BluePowerUpExplosion, //17
		BluePowerUpPop, //18
		BluePowerUpShooter, //19
		BlueYellowPowerUpShooter,
		BlueYellowPowerUpExplosion,
		PinkPowerUpShooter ,//22
		PinkPowerUpPop, //23
		PinkPowerUpExplosion, //24
        #endregion OLD POINTS

		/// <summary>
		/// Explicit values from here on pin the numbering, whatever happens to the block above.
		/// </summary>
		RopeAnchorBreak = 25,

		SoapPop = 26,
		DandelionPop = 27,
		ButterflyPop,
		FireworksPop,

		// PowerUp stuff

		RedPowerUpShooter, // 30
		RedPowerUpPop,
		RedPowerUpExplosion,

		ThreeComboShooter,
		ThreeComboPop,
		ThreeComboExplosion,
		FourComboShooter,

		// 1 Color to 2 Color
		// Plain pop is the same as pop
		PinkYellowShooter, // 37
		PinkYellowExplosion,
		RedYellowShooter,
		RedYellowExplosion,
		BlueRedShooter,
		BlueRedExplosion,
		BluePinkShooter,
		BluePinkExplosion,
		PinkRedShooter,
		PinkRedExplosion,

		// 1 Color to 2 Color
		// Plain pop is the same as pop
		PurplePowerUpShooter, // 47
		PurplePowerUpPop,
		PurplePowerUpExplosion,
		PurpleYellowShooter,
		PurpleYellowExplosion,
		PurpleBlueShooter,
		PurpleBlueExplosion,
		PurpleRedShooter,
		PurpleRedExplosion,
		PurplePinkShooter,

		PurplePinkExplosion,

		// 1 Color to 2 Color
		// Plain pop is the same as pop
		GreenPowerUpShooter = 58,
		GreenPowerUpPop = 59,
		GreenPowerUpExplosion = 60,
		GreenYellowShooter = 61,
		GreenYellowExplosion = 62,
		GreenBlueShooter = 63,
		GreenBlueExplosion = 64,
		GreenRedShooter = 65,
		GreenRedExplosion = 66,
		GreenPinkShooter = 67,
		GreenPinkExplosion = 68,
		GreenPurpleShooter = 69,
		GreenPurpleExplosion = 70,

		PinwheelDestroyBlue = 71, //3 for each color
		PinwheelDestroyRed = 72,
		PinwheelDestroyYellow = 73,
		PinwheelDestroyGreen = 74,
		PinwheelDestroyPurple = 75,
		PinwheelDestroyPink = 76,
		PopperPop = 77,

		DiceDestroy = 78,
		DiceBumpBlue = 79,
		DiceBumpRed = 80,
		DiceBumpYellow = 81,
		DiceBumpGreen = 82,
		DiceBumpPurple = 83,
		DiceBumpPink = 84,
		JackDeath = 85,
		LeafDeath = 86,

		EraserPopBlue = 87,
		EraserPopRed = 88,
		EraserPopYellow = 89,
		EraserPopGreen = 90,
		EraserPopPurple = 91,
		EraserPopPink = 92,
		DiscoBallPop = 93,
		DiscoBallDestroy = 94,

		/// <summary>
		/// These take 95 and 96.
		/// </summary>
		SoapBarPop,
		SoapBarPopSmall,
        #endregion Generic power up nonsense...
    }
}
