using HalconDotNet;

namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// The HDevelop procedures action() calls. Outside HDevelop there is no display to update,
    /// no font to set, no message to show and no interactive 3D view, so those do nothing and the
    /// view hands back the pose it was given.
    /// </summary>
    public partial class HDevelopExport
    {
        public void dev_update_off() { }

        public void set_display_font(HTuple hv_WindowHandle, HTuple hv_Size, HTuple hv_Font, HTuple hv_Bold, HTuple hv_Slant) { }

        public void disp_message(HTuple hv_WindowHandle, HTuple hv_String, HTuple hv_CoordSystem, HTuple hv_Row, HTuple hv_Column,
            HTuple hv_Color, HTuple hv_Box) { }

        public void visualize_object_model_3d(HTuple hv_WindowHandle, HTuple hv_ObjectModel3D, HTuple hv_CamParam, HTuple hv_PoseIn,
            HTuple hv_GenParamName, HTuple hv_GenParamValue, HTuple hv_Title, HTuple hv_Label, HTuple hv_Information, out HTuple hv_PoseOut)
        {
            hv_PoseOut = new HTuple(hv_PoseIn);
        }

        public void gen_cam_par_area_scan_division(HTuple hv_Focus, HTuple hv_Kappa, HTuple hv_Sx, HTuple hv_Sy, HTuple hv_Cx, HTuple hv_Cy,
            HTuple hv_ImageWidth, HTuple hv_ImageHeight, out HTuple hv_CameraParam)
        {
            BaseCalib.gen_cam_par_area_scan_division(hv_Focus, hv_Kappa, hv_Sx, hv_Sy, hv_Cx, hv_Cy, hv_ImageWidth, hv_ImageHeight, out hv_CameraParam);
        }
    }
}
