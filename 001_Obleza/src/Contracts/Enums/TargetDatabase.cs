/*
 * Database targets: local, local sync copy, cloud, zip sync, temporary local.
 */
namespace Obleza.Contracts.Enums
{
    public enum TargetDatabase
    {
        Local,
        LocalSync,
        CloudSync,
        ZipSync,
        TempLocal
    }
}
