/*
 * Two enums: four pot colours, and five pot states from waiting for a letter to returned.
 */
namespace Assets.Scripts.Models.MagicForest
{
    public enum PotType
    {
        Yellow,
        Pink,
        Blue,
        Brown
    }

    public enum PotStates
    {
        WaitingForLetter,
        HasCorrectLetter,
        ReadyToPouring,
        PouringProcessing,
        Returned
    }
}
