/*
 * Three mode values, Cane, Sneakers and Skateboard; Cane is the zero default.
 */
namespace Assets.Scripts.Models.LearnToBlend
{
    public enum ModeType
    {
        Cane, Sneakers, Skateboard
    }
}
