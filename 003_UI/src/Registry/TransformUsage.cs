namespace Registry
{
    /// <summary>
    /// A list of the current transform usage globally. Any time something needs to find a transform in the scene (for instance, a transform pool) 
    /// there will be a setup in the transform manager.
    /// Most of these relate to HUD, so if you need to findin the HUD, this is going to be helpful.
    /// To Set Transforms:
    /// Place the transform 'setter' monobehaviours on each commonly used transform in the scene.
    /// </summary>
    public enum TransformUsage
    {
        /// <summary>
        /// Values are implicit, from RescueGoalIcon = 0 to CurrencyGoal = 26. Unity
        /// serialises enum fields by number, so inserting a member would remap any setter that
        /// stores one.
        /// </summary>
        RescueGoalIcon,
        ScoreContainer,
        YellowPowerUpReturnTarget,
        BossBirdTarget,
        PreviousMaxLevel,
        BluePowerUpReturnTarget,
        GameView,
        RedPowerUpReturnTarget,
        PinkPowerUpReturnTarget,
        FireworksDisplay,
        PurplePowerUpReturnTarget,
        GreenPowerUpReturnTarget,
        PowerUpButtonBlue,
        PowerUpButtonGreen,
        PowerUpButtonPink,
        PowerUpButtonPurple,
        PowerUpButtonRed,
        PowerUpButtonYellow,
        Boss, 
        QuestMapButton,
        DefaultPool,
        ShooterBubble,
        MoveCountDisplay,
        WinStreakPopupCharacter,
        Umbrella,
        ScoreCullContainer,
        CurrencyGoal,
    }
}
