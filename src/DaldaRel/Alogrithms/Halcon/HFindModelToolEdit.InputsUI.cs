/*
 * Shows the search and template-creation parameter rows that fit the chosen model type, as
 * labelled text boxes, and fills them in. The UI work runs later on the control's thread: every
 * label and box is hidden first, earlier hover handlers are cleared, and then the rows for the
 * parsed model type are filled and shown. Search rows take their text from Subject.Params.Inputs,
 * and UpdataInputs writes them back in the same order. Template rows get fixed defaults that
 * btnSaveModel_Click reads when it creates a template.
 */
using LB_VisionControls;
using System;
using System.Net.Http.Headers;
using System.Windows.Forms;

namespace DaldaRel.Alogrithms.Halcon
{
    public partial class HFindModelToolEdit : OpenCvSharp.FindModelToolEdit
    {
        /// <summary>
        /// Rebuilds both parameter pages from scratch on each call, so the result depends only on
        /// cmbModelType.Text and Subject.Params.Inputs at the moment the queued action runs.
        /// LoadParas calls it after base.LoadParas so that freshly loaded inputs reach the boxes.
        /// Each call resets every template box to its default, so anything typed there and not yet
        /// used to create a template is lost.
        /// </summary>
        protected override void UpdataInputsUI()
        {
            // BeginInvoke queues the action on the control's thread and returns at once, so the
            // caller goes on before any box changes. Code that reads the boxes right after this
            // call may still see the old text. The control's window handle must already exist, or
            // BeginInvoke throws InvalidOperationException.
            BeginInvoke(new Action(() =>
            {
                #region 输入参数
                // All 18 search rows are hidden first, so a row stays visible only if the case
                // below turns it on again. Rows 16 to 18 are never shown by either layout, and
                // UpdataInputs reads boxes 1 to 15 only.
                lblInputParam1.Visible = false;
                lblInputParam2.Visible = false;
                lblInputParam3.Visible = false;
                lblInputParam4.Visible = false;
                lblInputParam5.Visible = false;
                lblInputParam6.Visible = false;
                lblInputParam7.Visible = false;
                lblInputParam8.Visible = false;
                lblInputParam9.Visible = false;
                lblInputParam10.Visible = false;
                lblInputParam11.Visible = false;
                lblInputParam12.Visible = false;
                lblInputParam13.Visible = false;
                lblInputParam14.Visible = false;
                lblInputParam15.Visible = false;
                lblInputParam16.Visible = false;
                lblInputParam17.Visible = false;
                lblInputParam18.Visible = false;
                dtxtInputParam1.Visible = false;
                dtxtInputParam2.Visible = false;
                dtxtInputParam3.Visible = false;
                dtxtInputParam4.Visible = false;
                dtxtInputParam5.Visible = false;
                dtxtInputParam6.Visible = false;
                dtxtInputParam7.Visible = false;
                dtxtInputParam8.Visible = false;
                dtxtInputParam9.Visible = false;
                dtxtInputParam10.Visible = false;
                dtxtInputParam11.Visible = false;
                dtxtInputParam12.Visible = false;
                dtxtInputParam13.Visible = false;
                dtxtInputParam14.Visible = false;
                dtxtInputParam15.Visible = false;
                dtxtInputParam16.Visible = false;
                dtxtInputParam17.Visible = false;
                dtxtInputParam18.Visible = false;
                #endregion

                #region 模板输入
                // The template page gets the same hide-everything start. Rows 13 to 18 stay hidden
                // in both layouts, because btnSaveModel_Click reads template boxes 1 to 12 only.
                lblModelParam1.Visible = false;
                lblModelParam2.Visible = false;
                lblModelParam3.Visible = false;
                lblModelParam4.Visible = false;
                lblModelParam5.Visible = false;
                lblModelParam6.Visible = false;
                lblModelParam7.Visible = false;
                lblModelParam8.Visible = false;
                lblModelParam9.Visible = false;
                lblModelParam10.Visible = false;
                lblModelParam11.Visible = false;
                lblModelParam12.Visible = false;
                lblModelParam13.Visible = false;
                lblModelParam14.Visible = false;
                lblModelParam15.Visible = false;
                lblModelParam16.Visible = false;
                lblModelParam17.Visible = false;
                lblModelParam18.Visible = false;
                dtxtModelParam1.Visible = false;
                dtxtModelParam2.Visible = false;
                dtxtModelParam3.Visible = false;
                dtxtModelParam4.Visible = false;
                dtxtModelParam5.Visible = false;
                dtxtModelParam6.Visible = false;
                dtxtModelParam7.Visible = false;
                dtxtModelParam8.Visible = false;
                dtxtModelParam9.Visible = false;
                dtxtModelParam10.Visible = false;
                dtxtModelParam11.Visible = false;
                dtxtModelParam12.Visible = false;
                dtxtModelParam13.Visible = false;
                dtxtModelParam14.Visible = false;
                dtxtModelParam15.Visible = false;
                dtxtModelParam16.Visible = false;
                dtxtModelParam17.Visible = false;
                dtxtModelParam18.Visible = false;
                #endregion

                // Runs after the hiding and before any of the += below. Every call adds a new
                // MouseHover lambda to each shown label, and += never replaces an earlier handler,
                // so repeated calls would stack tooltip handlers on one label unless the earlier
                // ones are removed first.
                ClearAllEventHandlers();

                // If the combo text is not a ModelType name, TryParse fails and all 36 label and
                // box pairs stay hidden, for example when the text is empty. TryParse also accepts
                // a numeric string such as "7" even when no member has that value, and such a
                // value falls to the default layout.
                if (Enum.TryParse(cmbModelType.Text, out HFindModelTool.ModelType result))
                {
                    switch (result)
                    {
                        // Any parsed value other than 局部变形模板 shares this layout, including integer
                        // values that no member defines. The only differences from the deformable
                        // case are search box 10 (SubPixel here, ResultType there) and the
                        // optimization default on template box 9.
                        case HFindModelTool.ModelType.各向异形模板:
                        default:
                            lblInputParam1.Text = "起始角度";
                            // ?. turns a null stored value into a null Text, and a WinForms
                            // TextBox shows that as an empty string. UpdataInputs would then write
                            // "" back under the same key.
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"]?.ToString();
                            lblInputParam1.Visible = true;
                            dtxtInputParam1.Visible = true;
                            dtxtInputParam1.Enabled = true;
                            // The lambda ignores the event arguments and only passes the sender as
                            // a Control. Because of that, the same tooltip text shows wherever the
                            // mouse rests on the label.
                            lblInputParam1.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的起始角度AngleStart");

                            lblInputParam2.Text = "角度范围";
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"]?.ToString();
                            lblInputParam2.Visible = true;
                            dtxtInputParam2.Visible = true;
                            dtxtInputParam2.Enabled = true;
                            lblInputParam2.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");

                            lblInputParam3.Text = "纵向缩放最小值";
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"]?.ToString();
                            lblInputParam3.Visible = true;
                            dtxtInputParam3.Visible = true;
                            dtxtInputParam3.Enabled = true;
                            lblInputParam3.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最小值ScaleRMin");

                            lblInputParam4.Text = "纵向缩放最大值";
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"]?.ToString();
                            lblInputParam4.Visible = true;
                            dtxtInputParam4.Visible = true;
                            dtxtInputParam4.Enabled = true;
                            lblInputParam4.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最大值ScaleRMax");

                            lblInputParam5.Text = "横向缩放最小值";
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"]?.ToString();
                            lblInputParam5.Visible = true;
                            dtxtInputParam5.Visible = true;
                            dtxtInputParam5.Enabled = true;
                            lblInputParam5.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最小值ScaleCMin");

                            lblInputParam6.Text = "横向缩放最大值";
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"]?.ToString();
                            lblInputParam6.Visible = true;
                            dtxtInputParam6.Visible = true;
                            dtxtInputParam6.Enabled = true;
                            lblInputParam6.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最大值ScaleCMax");

                            lblInputParam7.Text = "最小分数";
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"]?.ToString();
                            lblInputParam7.Visible = true;
                            dtxtInputParam7.Visible = true;
                            dtxtInputParam7.Enabled = true;
                            lblInputParam7.MouseHover += (s, e) => ShowToolTip(s as Control, "被找到的模板最小分数MinScore");

                            lblInputParam8.Text = "期望个数";
                            // UpdataInputs stores the box text as a string under NumMatches.
                            // Whether the text is a valid number is not checked here.
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"]?.ToString();
                            lblInputParam8.Visible = true;
                            dtxtInputParam8.Visible = true;
                            dtxtInputParam8.Enabled = true;
                            lblInputParam8.MouseHover += (s, e) => ShowToolTip(s as Control, "要找到的模板最多的实例数NumMatches,'0'则找到所有可能的匹配");

                            lblInputParam9.Text = "最大重叠比例";
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"]?.ToString();
                            lblInputParam9.Visible = true;
                            dtxtInputParam9.Visible = true;
                            dtxtInputParam9.Enabled = true;
                            lblInputParam9.MouseHover += (s, e) => ShowToolTip(s as Control, "允许找到的模型实例的最大重叠比例MaxOverlap[较小的值会避免找到多个相似的匹配]");

                            lblInputParam10.Text = "计算精度";
                            // Box 10 is filled from SubPixel but disabled, so the user sees the
                            // value without editing it. UpdataInputs still writes the box text
                            // back under SubPixel, which keeps the stored value as it was loaded,
                            // except that null becomes "".
                            dtxtInputParam10.Text = Subject.Params.Inputs["SubPixel"]?.ToString();
                            lblInputParam10.Visible = true;
                            dtxtInputParam10.Visible = true;
                            dtxtInputParam10.Enabled = false;
                            lblInputParam10.MouseHover += (s, e) => ShowToolTip(s as Control, "计算精度的设置SubPixel['none'最大误差为半个像素]");

                            lblInputParam11.Text = "搜索时金字塔的层级";
                            // Box 11 is not read from Params.Inputs; it always shows "0" and is
                            // disabled. UpdataInputs maps box 11 to the NumLevels key, so the
                            // first save after this call stores "0" as NumLevels, whatever was
                            // stored before.
                            dtxtInputParam11.Text = "0";
                            lblInputParam11.Visible = true;
                            dtxtInputParam11.Visible = true;
                            dtxtInputParam11.Enabled = false;
                            lblInputParam11.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时金字塔的层级");

                            lblInputParam12.Text = "贪婪度";
                            // Greediness is read and written back as plain text like the other
                            // enabled boxes. The tooltip's 0.8 is advice only, and no range is
                            // enforced here.
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"]?.ToString();
                            lblInputParam12.Visible = true;
                            dtxtInputParam12.Visible = true;
                            dtxtInputParam12.Enabled = true;
                            lblInputParam12.MouseHover += (s, e) => ShowToolTip(s as Control, "贪婪度,越高速度越快[一般都设为0.8,太大容易出现找不到的情况]");

                            lblInputParam13.Text = "最小数量";
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"]?.ToString();
                            lblInputParam13.Visible = true;
                            dtxtInputParam13.Visible = true;
                            dtxtInputParam13.Enabled = true;
                            lblInputParam13.MouseHover += (s, e) => ShowToolTip(s as Control, "匹配结果要求的最小数量");

                            lblInputParam14.Text = "最大数量";
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"]?.ToString();
                            lblInputParam14.Visible = true;
                            dtxtInputParam14.Visible = true;
                            dtxtInputParam14.Enabled = true;
                            lblInputParam14.MouseHover += (s, e) => ShowToolTip(s as Control, "匹配结果要求的最大数量");

                            lblInputParam15.Text = "模板滤波";
                            // Box 15 is used twice: UpdataInputs stores it under ModelMask for the
                            // search, and btnSaveModel_Click passes (int)ConvertToDouble of the
                            // same text as the mean filter for template creation. The same number
                            // therefore applies to both steps.
                            dtxtInputParam15.Text = Subject.Params.Inputs["ModelMask"]?.ToString();
                            lblInputParam15.Visible = true;
                            dtxtInputParam15.Visible = true;
                            dtxtInputParam15.Enabled = true;
                            lblInputParam15.MouseHover += (s, e) => ShowToolTip(s as Control, "模板匹配前执行均值滤波");

                            // 模板输入参数
                            lblModelParam1.Text = "金字塔的层级";
                            // The template rows ignore Params entirely; each call writes these
                            // fixed defaults. Disabled boxes (1, 2, 9, 10, 11) are still read by
                            // btnSaveModel_Click, so their fixed text is what the template is
                            // created with.
                            dtxtModelParam1.Text = "auto";
                            lblModelParam1.Visible = true;
                            dtxtModelParam1.Visible = true;
                            dtxtModelParam1.Enabled = false;
                            lblModelParam1.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时金字塔的层级NumLevels,'0'表示不使用金字塔");

                            lblModelParam2.Text = "角度步长";
                            // Angle step stays text rather than a number, because
                            // btnSaveModel_Click passes dtxtModelParam2.Text straight through,
                            // while boxes 3 and 4 go through ConvertToDouble.
                            dtxtModelParam2.Text = "auto";
                            lblModelParam2.Visible = true;
                            dtxtModelParam2.Visible = true;
                            dtxtModelParam2.Enabled = false;
                            lblModelParam2.MouseHover += (s, e) => ShowToolTip(s as Control, "角度范围内进行旋转的步长AngleStep,'auto'表示由系统自动选择合适的步长");

                            lblModelParam3.Text = "起始角度";
                            // Box 3 feeds the angle start and box 4 the angle extent in
                            // btnSaveModel_Click; both are parsed with
                            // ProcessParams.ConvertToDouble, so "-5" becomes -5.0 and "10" becomes
                            // 10.0.
                            dtxtModelParam3.Text = "-5";
                            lblModelParam3.Visible = true;
                            dtxtModelParam3.Visible = true;
                            dtxtModelParam3.Enabled = true;
                            lblModelParam3.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的起始角度AngleStart");

                            lblModelParam4.Text = "角度范围";
                            dtxtModelParam4.Text = "10";
                            lblModelParam4.Visible = true;
                            dtxtModelParam4.Visible = true;
                            dtxtModelParam4.Enabled = true;
                            lblModelParam4.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");

                            lblModelParam5.Text = "纵向缩放最小值";
                            // Boxes 5 and 6 give the row scale bounds and boxes 7 and 8 the column
                            // bounds. With 0.9 and 1.1, the template may match from 10% smaller to
                            // 10% larger in each direction.
                            dtxtModelParam5.Text = "0.9";
                            lblModelParam5.Visible = true;
                            dtxtModelParam5.Visible = true;
                            dtxtModelParam5.Enabled = true;
                            lblModelParam5.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最小值ScaleRMin");

                            lblModelParam6.Text = "纵向缩放最大值";
                            dtxtModelParam6.Text = "1.1";
                            lblModelParam6.Visible = true;
                            dtxtModelParam6.Visible = true;
                            dtxtModelParam6.Enabled = true;
                            lblModelParam6.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最大值ScaleRMax");

                            lblModelParam7.Text = "横向缩放最小值";
                            dtxtModelParam7.Text = "0.9";
                            lblModelParam7.Visible = true;
                            dtxtModelParam7.Visible = true;
                            dtxtModelParam7.Enabled = true;
                            lblModelParam7.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最小值ScaleCMin");

                            lblModelParam8.Text = "横向缩放最大值";
                            dtxtModelParam8.Text = "1.1";
                            lblModelParam8.Visible = true;
                            dtxtModelParam8.Visible = true;
                            dtxtModelParam8.Enabled = true;
                            lblModelParam8.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最大值ScaleCMax");

                            lblModelParam9.Text = "优化";
                            // This layout defaults optimization to "auto", while the deformable
                            // layout uses "none". The box is disabled, so the user cannot change
                            // either default from here.
                            dtxtModelParam9.Text = "auto";
                            lblModelParam9.Visible = true;
                            dtxtModelParam9.Visible = true;
                            dtxtModelParam9.Enabled = false;
                            lblModelParam9.MouseHover += (s, e) => ShowToolTip(s as Control, "影响形状模型创建时的速度和精度的优化选项Optimization");

                            lblModelParam10.Text = "极性";
                            // The metric text goes to CreateModel exactly as shown. Since the box
                            // is disabled, ignore_local_polarity is the only metric this editor
                            // passes.
                            dtxtModelParam10.Text = "ignore_local_polarity";
                            lblModelParam10.Visible = true;
                            dtxtModelParam10.Visible = true;
                            dtxtModelParam10.Enabled = false;
                            lblModelParam10.MouseHover += (s, e) => ShowToolTip(s as Control, "极性信息的度量方法Metric");

                            lblModelParam11.Text = "对比度参数";
                            dtxtModelParam11.Text = "auto";
                            lblModelParam11.Visible = true;
                            dtxtModelParam11.Visible = true;
                            dtxtModelParam11.Enabled = false;
                            lblModelParam11.MouseHover += (s, e) => ShowToolTip(s as Control, "创建模板时的对比度Contrast");

                            lblModelParam12.Text = "最小对比度参数";
                            // btnSaveModel_Click converts this text to double and then casts it to
                            // int, so the cast drops any fraction: "10" gives 10, and "10.7" also
                            // gives 10.
                            dtxtModelParam12.Text = "10";
                            lblModelParam12.Visible = true;
                            dtxtModelParam12.Visible = true;
                            dtxtModelParam12.Enabled = true;
                            lblModelParam12.MouseHover += (s, e) => ShowToolTip(s as Control, "模型匹配过程中考虑的最小对比度MinContrast");
                            // Without this break the section would fall into the deformable case,
                            // which C# forbids. The layout chosen above is final for this call.
                            break;
                        // Same rows as the shared layout, except search box 10 and template box 9.
                        // UpdataInputs checks the combo text against this member's name to decide
                        // whether box 10 maps to ResultType or to SubPixel.
                        case HFindModelTool.ModelType.局部变形模板:
                            lblInputParam1.Text = "起始角度";
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"]?.ToString();
                            lblInputParam1.Visible = true;
                            dtxtInputParam1.Visible = true;
                            dtxtInputParam1.Enabled = true;
                            lblInputParam1.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的起始角度AngleStart");

                            lblInputParam2.Text = "角度范围";
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"]?.ToString();
                            lblInputParam2.Visible = true;
                            dtxtInputParam2.Visible = true;
                            dtxtInputParam2.Enabled = true;
                            lblInputParam2.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");

                            lblInputParam3.Text = "纵向缩放最小值";
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"]?.ToString();
                            lblInputParam3.Visible = true;
                            dtxtInputParam3.Visible = true;
                            dtxtInputParam3.Enabled = true;
                            lblInputParam3.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最小值ScaleRMin");

                            lblInputParam4.Text = "纵向缩放最大值";
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"]?.ToString();
                            lblInputParam4.Visible = true;
                            dtxtInputParam4.Visible = true;
                            dtxtInputParam4.Enabled = true;
                            lblInputParam4.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最大值ScaleRMax");

                            lblInputParam5.Text = "横向缩放最小值";
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"]?.ToString();
                            lblInputParam5.Visible = true;
                            dtxtInputParam5.Visible = true;
                            dtxtInputParam5.Enabled = true;
                            lblInputParam5.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最小值ScaleCMin");

                            lblInputParam6.Text = "横向缩放最大值";
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"]?.ToString();
                            lblInputParam6.Visible = true;
                            dtxtInputParam6.Visible = true;
                            dtxtInputParam6.Enabled = true;
                            lblInputParam6.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最大值ScaleCMax");

                            lblInputParam7.Text = "最小分数";
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"]?.ToString();
                            lblInputParam7.Visible = true;
                            dtxtInputParam7.Visible = true;
                            dtxtInputParam7.Enabled = true;
                            lblInputParam7.MouseHover += (s, e) => ShowToolTip(s as Control, "被找到的模板最小分数MinScore");

                            lblInputParam8.Text = "期望个数";
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"]?.ToString();
                            lblInputParam8.Visible = true;
                            dtxtInputParam8.Visible = true;
                            dtxtInputParam8.Enabled = true;
                            lblInputParam8.MouseHover += (s, e) => ShowToolTip(s as Control, "要找到的模板最多的实例数NumMatches,'0'则找到所有可能的匹配");

                            lblInputParam9.Text = "最大重叠比例";
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"]?.ToString();
                            lblInputParam9.Visible = true;
                            dtxtInputParam9.Visible = true;
                            dtxtInputParam9.Enabled = true;
                            lblInputParam9.MouseHover += (s, e) => ShowToolTip(s as Control, "允许找到的模型实例的最大重叠比例MaxOverlap[较小的值会避免找到多个相似的匹配]");

                            lblInputParam10.Text = "ResultType";
                            // Box 10 now shows ResultType and is disabled, so its value only
                            // round-trips. If the combo text changes between this fill and
                            // UpdataInputs, the box text can be saved under the other key,
                            // SubPixel.
                            dtxtInputParam10.Text = Subject.Params.Inputs["ResultType"]?.ToString();
                            lblInputParam10.Visible = true;
                            dtxtInputParam10.Visible = true;
                            dtxtInputParam10.Enabled = false;
                            lblInputParam10.MouseHover += (s, e) => ShowToolTip(s as Control, "计算精度的设置ResultType['1'得到亚像素精度]");

                            lblInputParam11.Text = "搜索时金字塔的层级";
                            // As in the other layout, the search pyramid level box is fixed at
                            // "0". UpdataInputs saves it as NumLevels.
                            dtxtInputParam11.Text = "0";
                            lblInputParam11.Visible = true;
                            dtxtInputParam11.Visible = true;
                            dtxtInputParam11.Enabled = false;
                            lblInputParam11.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时金字塔的层级");

                            lblInputParam12.Text = "贪婪度";
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"]?.ToString();
                            lblInputParam12.Visible = true;
                            dtxtInputParam12.Visible = true;
                            dtxtInputParam12.Enabled = true;
                            lblInputParam12.MouseHover += (s, e) => ShowToolTip(s as Control, "贪婪度,越高速度越快[一般都设为0.8,太大容易出现找不到的情况]");

                            lblInputParam13.Text = "最小数量";
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"]?.ToString();
                            lblInputParam13.Visible = true;
                            dtxtInputParam13.Visible = true;
                            dtxtInputParam13.Enabled = true;
                            lblInputParam13.MouseHover += (s, e) => ShowToolTip(s as Control, "匹配结果要求的最小数量");

                            lblInputParam14.Text = "最大数量";
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"]?.ToString();
                            lblInputParam14.Visible = true;
                            dtxtInputParam14.Visible = true;
                            dtxtInputParam14.Enabled = true;
                            lblInputParam14.MouseHover += (s, e) => ShowToolTip(s as Control, "匹配结果要求的最大数量");

                            lblInputParam15.Text = "模板滤波";
                            dtxtInputParam15.Text = Subject.Params.Inputs["ModelMask"]?.ToString();
                            lblInputParam15.Visible = true;
                            dtxtInputParam15.Visible = true;
                            dtxtInputParam15.Enabled = true;
                            lblInputParam15.MouseHover += (s, e) => ShowToolTip(s as Control, "模板匹配前执行均值滤波");

                            // 模板输入参数
                            lblModelParam1.Text = "金字塔的层级";
                            // The template rows repeat the shared layout's defaults and enabled
                            // states, so switching type keeps the same creation values except for
                            // box 9.
                            dtxtModelParam1.Text = "auto";
                            lblModelParam1.Visible = true;
                            dtxtModelParam1.Visible = true;
                            dtxtModelParam1.Enabled = false;
                            lblModelParam1.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时金字塔的层级NumLevels,'0'表示不使用金字塔");

                            lblModelParam2.Text = "角度步长";
                            dtxtModelParam2.Text = "auto";
                            lblModelParam2.Visible = true;
                            dtxtModelParam2.Visible = true;
                            dtxtModelParam2.Enabled = false;
                            lblModelParam2.MouseHover += (s, e) => ShowToolTip(s as Control, "角度范围内进行旋转的步长AngleStep,'auto'表示由系统自动选择合适的步长");

                            lblModelParam3.Text = "起始角度";
                            dtxtModelParam3.Text = "-5";
                            lblModelParam3.Visible = true;
                            dtxtModelParam3.Visible = true;
                            dtxtModelParam3.Enabled = true;
                            lblModelParam3.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的起始角度AngleStart");

                            lblModelParam4.Text = "角度范围";
                            dtxtModelParam4.Text = "10";
                            lblModelParam4.Visible = true;
                            dtxtModelParam4.Visible = true;
                            dtxtModelParam4.Enabled = true;
                            lblModelParam4.MouseHover += (s, e) => ShowToolTip(s as Control, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");

                            lblModelParam5.Text = "纵向缩放最小值";
                            dtxtModelParam5.Text = "0.9";
                            lblModelParam5.Visible = true;
                            dtxtModelParam5.Visible = true;
                            dtxtModelParam5.Enabled = true;
                            lblModelParam5.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最小值ScaleRMin");

                            lblModelParam6.Text = "纵向缩放最大值";
                            dtxtModelParam6.Text = "1.1";
                            lblModelParam6.Visible = true;
                            dtxtModelParam6.Visible = true;
                            dtxtModelParam6.Enabled = true;
                            lblModelParam6.MouseHover += (s, e) => ShowToolTip(s as Control, "纵向缩放最大值ScaleRMax");

                            lblModelParam7.Text = "横向缩放最小值";
                            dtxtModelParam7.Text = "0.9";
                            lblModelParam7.Visible = true;
                            dtxtModelParam7.Visible = true;
                            dtxtModelParam7.Enabled = true;
                            lblModelParam7.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最小值ScaleCMin");

                            lblModelParam8.Text = "横向缩放最大值";
                            dtxtModelParam8.Text = "1.1";
                            lblModelParam8.Visible = true;
                            dtxtModelParam8.Visible = true;
                            dtxtModelParam8.Enabled = true;
                            lblModelParam8.MouseHover += (s, e) => ShowToolTip(s as Control, "横向缩放最大值ScaleCMax");

                            lblModelParam9.Text = "优化";
                            // For this type the optimization default is "none", and the box is
                            // disabled, so btnSaveModel_Click always passes "none" when creating
                            // this kind of template.
                            dtxtModelParam9.Text = "none";
                            lblModelParam9.Visible = true;
                            dtxtModelParam9.Visible = true;
                            dtxtModelParam9.Enabled = false;
                            lblModelParam9.MouseHover += (s, e) => ShowToolTip(s as Control, "影响形状模型创建时的速度和精度的优化选项Optimization");

                            lblModelParam10.Text = "极性";
                            dtxtModelParam10.Text = "ignore_local_polarity";
                            lblModelParam10.Visible = true;
                            dtxtModelParam10.Visible = true;
                            dtxtModelParam10.Enabled = false;
                            lblModelParam10.MouseHover += (s, e) => ShowToolTip(s as Control, "极性信息的度量方法Metric");

                            lblModelParam11.Text = "对比度参数";
                            dtxtModelParam11.Text = "auto";
                            lblModelParam11.Visible = true;
                            dtxtModelParam11.Visible = true;
                            dtxtModelParam11.Enabled = false;
                            lblModelParam11.MouseHover += (s, e) => ShowToolTip(s as Control, "创建模板时的对比度Contrast");

                            lblModelParam12.Text = "最小对比度参数";
                            dtxtModelParam12.Text = "10";
                            lblModelParam12.Visible = true;
                            dtxtModelParam12.Visible = true;
                            dtxtModelParam12.Enabled = true;
                            lblModelParam12.MouseHover += (s, e) => ShowToolTip(s as Control, "模型匹配过程中考虑的最小对比度MinContrast");
                            // After either break the queued action ends. Any label still hidden
                            // keeps whatever Text and handlers it had before, and the next call
                            // clears those handlers again.
                            break;
                    }
                }
            }));
        }
    }
}
