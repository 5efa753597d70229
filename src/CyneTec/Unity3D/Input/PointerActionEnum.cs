/*
 * Three pointer actions; Down, Up and Move hold the default values 0, 1 and 2.
 */
namespace Assets.CyneTec.Unity3D.Input
{
    public enum PointerActionEnum
    {
        Down,
        Up,
        Move
    }
}
