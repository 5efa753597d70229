/*
 * Two room values, Garage and Backyard; Garage is the zero default.
 */
namespace Assets.Scripts.Pages
{
    public enum Room
    {
        Garage, Backyard
    }
}
