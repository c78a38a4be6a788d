// Stand-in for Sony's PS4 save-data plugin (Sony.PS4.SaveData.Mounting): the MountPoint type that
// a desktop file names in its method signatures. A plain placeholder: there is no PS4 here.
namespace Sony.PS4.SaveData.Mounting
{
    /// <summary>A mounted PS4 save-data directory.</summary>
    public class MountPoint
    {
    }
}
