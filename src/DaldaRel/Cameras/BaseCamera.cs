namespace DaldaRel.Cameras
{
    /// <summary>
    /// Base of the cameras kept in IProcess.lstCameras.
    /// </summary>
    public class BaseCamera
    {
    }
}
