/*
 * Delegate type for handlers given a sender and a list of Pointer objects.
 */
namespace Assets.CyneTec.Unity3D.Input
{
    public delegate void ManipulatedEventHandler(object sender, System.Collections.Generic.List<Pointer> args);
}
