namespace LB_VisionControls;

// Files import these with `using static`; nothing is used from them.
public static class TShapeTool { }

public class frmImageViewImpl
{
    public static class PTZ { }
}
