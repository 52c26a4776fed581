namespace DaldaRel.Alogrithms.Halcon
{
    partial class HFindModelToolEdit
    {
        private ComboBox cmbModelType;
        private Label lblInputParam1, lblInputParam2, lblInputParam3, lblInputParam4, lblInputParam5, lblInputParam6, lblInputParam7, lblInputParam8, lblInputParam9, lblInputParam10, lblInputParam11, lblInputParam12, lblInputParam13, lblInputParam14, lblInputParam15, lblInputParam16, lblInputParam17, lblInputParam18;
        private TextBox dtxtInputParam1, dtxtInputParam2, dtxtInputParam3, dtxtInputParam4, dtxtInputParam5, dtxtInputParam6, dtxtInputParam7, dtxtInputParam8, dtxtInputParam9, dtxtInputParam10, dtxtInputParam11, dtxtInputParam12, dtxtInputParam13, dtxtInputParam14, dtxtInputParam15, dtxtInputParam16, dtxtInputParam17, dtxtInputParam18;
        private Label lblModelParam1, lblModelParam2, lblModelParam3, lblModelParam4, lblModelParam5, lblModelParam6, lblModelParam7, lblModelParam8, lblModelParam9, lblModelParam10, lblModelParam11, lblModelParam12, lblModelParam13, lblModelParam14, lblModelParam15, lblModelParam16, lblModelParam17, lblModelParam18;
        private TextBox dtxtModelParam1, dtxtModelParam2, dtxtModelParam3, dtxtModelParam4, dtxtModelParam5, dtxtModelParam6, dtxtModelParam7, dtxtModelParam8, dtxtModelParam9, dtxtModelParam10, dtxtModelParam11, dtxtModelParam12, dtxtModelParam13, dtxtModelParam14, dtxtModelParam15, dtxtModelParam16, dtxtModelParam17, dtxtModelParam18;
    }
}
