public class CameraFxHandle : SingletonMono<CameraFxHandle>
{
    /// <summary>
    /// The player the camera frames: 1 or 2.
    /// </summary>
    public int framedPlayer;

    public void ShowP1()
    {
        framedPlayer = 1;
    }

    public void ShowP2()
    {
        framedPlayer = 2;
    }
}
