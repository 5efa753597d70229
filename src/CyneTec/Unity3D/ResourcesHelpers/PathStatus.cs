/*
 * Four outcomes of a path check: empty, correct, missing file, or outside Resources.
 */
namespace Assets.CyneTec.Unity3D.ResourcesHelpers
{
    public enum PathStatus
    {
        EmptyPath,
        CorrectPath,
        FileDoesNotExist,
        OutsideOfResources
    }
}
