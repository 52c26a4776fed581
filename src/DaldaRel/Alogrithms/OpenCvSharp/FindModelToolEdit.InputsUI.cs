/*
 * Rebuilds the parameter panel of the model-finding editor, choosing which label and text-box
 * pairs to show from the model type picked in cmbModelType. The whole refresh is queued onto the
 * control's UI thread with BeginInvoke, so it runs after the caller returns. Each pass hides all
 * 18 input pairs and all 18 model pairs, calls ClearAllEventHandlers, and then relabels and shows
 * only the slots the chosen type uses. Input slots take their text from Subject.Params.Inputs,
 * while model slots get fixed default strings. Every shown label also gets a MouseHover handler
 * that pops up a Chinese tooltip through ShowToolTip.
 */
using System;
using System.Windows.Forms;
using LB_VisionControls;

namespace DaldaRel.Alogrithms.OpenCvSharp
{
    public partial class FindModelToolEdit : TAlgorithmEdit
    {


        /// <summary>
        /// Refreshes the input and model parameter controls for the current cmbModelType text;
        /// because it is virtual, a derived editor can replace the layout. The work is posted, not
        /// run in place, so the controls still hold their old state when this method returns. If
        /// the text does not parse as a FindModelTool.ModelType, every pair is left hidden.
        /// </summary>
        protected virtual void UpdataInputsUI()
        {
            // Control.BeginInvoke posts the lambda to the thread that owns the window handle and
            // does not wait for it. It throws InvalidOperationException if the handle has not been
            // created yet, so the editor must have a handle before this is called. Two quick calls
            // queue two full passes that run in order, and the later one decides the final layout.
            BeginInvoke(new Action(() =>
            {
                //  清空输入相关控件
                lblInputParam1.Visible = false;
                // Hiding every slot first is what clears pairs left over from a previous type. A
                // slot the chosen branch does not touch stays hidden, so input slots 15 to 18 and
                // model slots 13 to 18 are left hidden under both types.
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
                //  --------------------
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
                //  清空算法相关控件
                lblModelParam1.Visible = false;
                // Model slots are hidden the same way as the input slots; only model slots 1 to 12
                // are shown again further down.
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
                //  --------------------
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

                // Runs after the hiding and before any MouseHover subscription below. Each pass
                // attaches new lambdas with +=, so a handler from an earlier pass stays attached
                // unless something removes it between passes. Its tooltip text, which may belong
                // to the other model type, would then keep firing.
                ClearAllEventHandlers();

                // Enum.TryParse matches the combo box text against the enum member names
                // case-sensitively, and it also accepts a numeric string. An empty or unmatched
                // text returns false and skips the switch entirely, so the panel ends with every
                // pair hidden and no tooltips attached.
                if (Enum.TryParse<FindModelTool.ModelType>(this.cmbModelType.Text, out var type))
                {
                    switch (type)
                    {
                        // The stacked default label shares this block with 基于形状. Any parsed value
                        // other than 基于模板匹配 therefore gets the shape layout, including a numeric
                        // text that matches no case label.
                        case FindModelTool.ModelType.基于形状:
                        default:
                            // Each slot follows one pattern: set the label caption, fill the text
                            // box, set visibility and the enabled state, then hook a hover
                            // tooltip. The tooltip is attached to the label only; this method
                            // gives the text box none.
                            lblInputParam1.Text = "起始角度";
                            // Input slots 1–14 are filled from the stored Subject.Params.Inputs
                            // entries. Each key read here must be present in that collection. The
                            // key strings must match the stored names exactly, including case.
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"].ToString();
                            // The chained assignment is evaluated right to left. Enabled is set to
                            // true first, and that value then flows into dtxtInputParam1.Visible
                            // and lblInputParam1.Visible, so the pair is shown and editable.
                            lblInputParam1.Visible = dtxtInputParam1.Visible = dtxtInputParam1.Enabled = true;
                            // The cast of sender to Control holds because the handler is attached
                            // only to this label. The lambda captures a literal string, so the
                            // tooltip text cannot change after this pass.
                            lblInputParam1.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的起始角度AngleStart");
                            lblInputParam2.Text = "角度范围";
                            // ToString is called directly on the stored value, so a key mapped to
                            // null would throw NullReferenceException. The throw would happen
                            // inside the posted lambda on the UI thread, not in the code that
                            // called UpdataInputsUI.
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"].ToString();
                            lblInputParam2.Visible = dtxtInputParam2.Visible = dtxtInputParam2.Enabled = true;
                            lblInputParam2.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");
                            lblInputParam3.Text = "纵向缩放最小值";
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"].ToString();
                            lblInputParam3.Visible = dtxtInputParam3.Visible = dtxtInputParam3.Enabled = true;
                            lblInputParam3.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最小值ScaleRMin");
                            lblInputParam4.Text = "纵向缩放最大值";
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"].ToString();
                            lblInputParam4.Visible = dtxtInputParam4.Visible = dtxtInputParam4.Enabled = true;
                            lblInputParam4.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最大值ScaleRMax");
                            lblInputParam5.Text = "横向缩放最小值";
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"].ToString();
                            lblInputParam5.Visible = dtxtInputParam5.Visible = dtxtInputParam5.Enabled = true;
                            lblInputParam5.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最小值ScaleCMin");
                            lblInputParam6.Text = "横向缩放最大值";
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"].ToString();
                            lblInputParam6.Visible = dtxtInputParam6.Visible = dtxtInputParam6.Enabled = true;
                            lblInputParam6.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最大值ScaleCMax");
                            lblInputParam7.Text = "最小分数";
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"].ToString();
                            lblInputParam7.Visible = dtxtInputParam7.Visible = dtxtInputParam7.Enabled = true;
                            lblInputParam7.MouseHover += (s, e) => ShowToolTip((Control)s, "被找到的模板最小分数MinScore");
                            lblInputParam8.Text = "期望个数";
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"].ToString();
                            lblInputParam8.Visible = dtxtInputParam8.Visible = dtxtInputParam8.Enabled = true;
                            // NumMatches is shown as stored; its tooltip documents 0 as meaning
                            // all possible matches. No parsing or range check happens here, so
                            // whatever string the stored value produces is what appears.
                            lblInputParam8.MouseHover += (s, e) => ShowToolTip((Control)s, "要找到的模板最多的实例数NumMatches,'0'则找到所有可能的匹配");
                            lblInputParam9.Text = "最大重叠比例";
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"].ToString();
                            lblInputParam9.Visible = dtxtInputParam9.Visible = dtxtInputParam9.Enabled = true;
                            lblInputParam9.MouseHover += (s, e) => ShowToolTip((Control)s, "允许找到的模型实例的最大重叠比例MaxOverlap[较小的值会避免找到多个相似的匹配]");
                            lblInputParam10.Text = "SubPixel";
                            // Slot 10 is the only input slot whose stored key differs between the
                            // two branches. This branch reads SubPixel, while the template branch
                            // reads ResultType into the same text box, so the meaning of
                            // dtxtInputParam10's text depends on which type was active.
                            dtxtInputParam10.Text = Subject.Params.Inputs["SubPixel"].ToString();
                            // The assignment inside the parentheses sets Enabled to false and
                            // yields false, which ! turns into true for both Visible properties.
                            // The pair is shown but disabled, so its text cannot be edited in this
                            // panel and only reflects the stored value. Input slot 11 and model
                            // slots 1, 2, 9, 10 and 11 use the same pattern.
                            lblInputParam10.Visible = dtxtInputParam10.Visible = !(dtxtInputParam10.Enabled = false);
                            lblInputParam10.MouseHover += (s, e) => ShowToolTip((Control)s, "计算精度的设置SubPixel['none'最大误差为半个像素]");
                            lblInputParam11.Text = "搜索时金字塔的层级";
                            // NumLevels here is distinct from model slot 1, which carries the same
                            // pyramid-level caption with a fixed "auto". They are separate text
                            // boxes, and only this one shows the stored value.
                            dtxtInputParam11.Text = Subject.Params.Inputs["NumLevels"].ToString();
                            lblInputParam11.Visible = dtxtInputParam11.Visible = !(dtxtInputParam11.Enabled = false);
                            lblInputParam11.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时金字塔的层级");
                            lblInputParam12.Text = "贪婪度";
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"].ToString();
                            lblInputParam12.Visible = dtxtInputParam12.Visible = dtxtInputParam12.Enabled = true;
                            lblInputParam12.MouseHover += (s, e) => ShowToolTip((Control)s, "贪婪度,越小速度越快[一般都设为2,太小容易出现找不到的情况]");
                            lblInputParam13.Text = "最小数量";
                            // Slots 13 and 14 show MinCount and MaxCount exactly as stored. This
                            // method does not relate them to each other or to NumMatches in slot
                            // 8.
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"].ToString();
                            lblInputParam13.Visible = dtxtInputParam13.Visible = dtxtInputParam13.Enabled = true;
                            lblInputParam13.MouseHover += (s, e) => ShowToolTip((Control)s, "匹配结果要求的最小数量");
                            lblInputParam14.Text = "最大数量";
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"].ToString();
                            lblInputParam14.Visible = dtxtInputParam14.Visible = dtxtInputParam14.Enabled = true;
                            lblInputParam14.MouseHover += (s, e) => ShowToolTip((Control)s, "匹配结果要求的最大数量");
                            // Model slots are never read from Subject; they are reset to fixed
                            // default strings on every pass. Any edit typed into an enabled model
                            // box is therefore overwritten whenever this method runs again.
                            lblModelParam1.Text = "金字塔的层级";
                            dtxtModelParam1.Text = "auto";
                            lblModelParam1.Visible = dtxtModelParam1.Visible = !(dtxtModelParam1.Enabled = false);
                            lblModelParam1.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时金字塔的层级NumLevels,'0'表示不使用金字塔");
                            lblModelParam2.Text = "角度步长";
                            dtxtModelParam2.Text = "auto";
                            lblModelParam2.Visible = dtxtModelParam2.Visible = !(dtxtModelParam2.Enabled = false);
                            lblModelParam2.MouseHover += (s, e) => ShowToolTip((Control)s, "角度范围内进行旋转的步长AngleStep,'auto'表示由系统自动选择合适的步长");
                            lblModelParam3.Text = "起始角度";
                            // The default start of -5 and extent of 10 give an angle window from
                            // -5 to 5, since -5 + 10 = 5. The input slots 1 and 2 above hold the
                            // stored search angles separately from these defaults.
                            dtxtModelParam3.Text = "-5";
                            lblModelParam3.Visible = dtxtModelParam3.Visible = dtxtModelParam3.Enabled = true;
                            lblModelParam3.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的起始角度AngleStart");
                            lblModelParam4.Text = "角度范围";
                            dtxtModelParam4.Text = "10";
                            lblModelParam4.Visible = dtxtModelParam4.Visible = dtxtModelParam4.Enabled = true;
                            lblModelParam4.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");
                            lblModelParam5.Text = "纵向缩放最小值";
                            // The scale defaults pair a minimum of 0.9 with a maximum of 1.1 for
                            // both the vertical (R) and horizontal (C) captions. That allows a 10
                            // percent shrink or growth either way: 1 - 0.9 = 0.1 and 1.1 - 1 =
                            // 0.1.
                            dtxtModelParam5.Text = "0.9";
                            lblModelParam5.Visible = dtxtModelParam5.Visible = dtxtModelParam5.Enabled = true;
                            lblModelParam5.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最小值ScaleRMin");
                            lblModelParam6.Text = "纵向缩放最大值";
                            dtxtModelParam6.Text = "1.1";
                            lblModelParam6.Visible = dtxtModelParam6.Visible = dtxtModelParam6.Enabled = true;
                            lblModelParam6.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最大值ScaleRMax");
                            lblModelParam7.Text = "横向缩放最小值";
                            dtxtModelParam7.Text = "0.9";
                            lblModelParam7.Visible = dtxtModelParam7.Visible = dtxtModelParam7.Enabled = true;
                            lblModelParam7.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最小值ScaleCMin");
                            lblModelParam8.Text = "横向缩放最大值";
                            dtxtModelParam8.Text = "1.1";
                            lblModelParam8.Visible = dtxtModelParam8.Visible = dtxtModelParam8.Enabled = true;
                            lblModelParam8.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最大值ScaleCMax");
                            lblModelParam9.Text = "优化";
                            // Model slot 9 is the other slot that differs between the branches: it
                            // is "auto" here and "none" in the template branch. Since the box is
                            // disabled, the user cannot change either default.
                            dtxtModelParam9.Text = "auto";
                            lblModelParam9.Visible = dtxtModelParam9.Visible = !(dtxtModelParam9.Enabled = false);
                            lblModelParam9.MouseHover += (s, e) => ShowToolTip((Control)s, "影响形状模型创建时的速度和精度的优化选项Optimization");
                            lblModelParam10.Text = "极性";
                            // Polarity is fixed to the same disabled string in both branches, so
                            // switching types never changes it.
                            dtxtModelParam10.Text = "ignore_local_polarity";
                            lblModelParam10.Visible = dtxtModelParam10.Visible = !(dtxtModelParam10.Enabled = false);
                            lblModelParam10.MouseHover += (s, e) => ShowToolTip((Control)s, "极性信息的度量方法Metric");
                            lblModelParam11.Text = "对比度参数";
                            dtxtModelParam11.Text = "auto";
                            lblModelParam11.Visible = dtxtModelParam11.Visible = !(dtxtModelParam11.Enabled = false);
                            lblModelParam11.MouseHover += (s, e) => ShowToolTip((Control)s, "创建模板时的对比度Contrast");
                            lblModelParam12.Text = "最小对比度参数";
                            // Minimum contrast defaults to 10 and stays editable, while the
                            // contrast box above is fixed at "auto" and disabled.
                            dtxtModelParam12.Text = "10";
                            lblModelParam12.Visible = dtxtModelParam12.Visible = dtxtModelParam12.Enabled = true;
                            lblModelParam12.MouseHover += (s, e) => ShowToolTip((Control)s, "模型匹配过程中考虑的最小对比度MinContrast");
                            // Ends the shared 基于形状 and default layout with 14 input pairs and 12
                            // model pairs visible; every other pair stays hidden from the initial
                            // reset.
                            break;
                        // The template-matching layout repeats the shape layout slot for slot and
                        // reads the same stored keys. It differs only in two places: input slot 10
                        // reads ResultType, and model slot 9 defaults to "none". A change to a
                        // shared slot has to be made in both blocks to keep the two layouts alike.
                        case FindModelTool.ModelType.基于模板匹配:
                            lblInputParam1.Text = "起始角度";
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"].ToString();
                            lblInputParam1.Visible = dtxtInputParam1.Visible = dtxtInputParam1.Enabled = true;
                            lblInputParam1.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的起始角度AngleStart");
                            lblInputParam2.Text = "角度范围";
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"].ToString();
                            lblInputParam2.Visible = dtxtInputParam2.Visible = dtxtInputParam2.Enabled = true;
                            lblInputParam2.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");
                            lblInputParam3.Text = "纵向缩放最小值";
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"].ToString();
                            lblInputParam3.Visible = dtxtInputParam3.Visible = dtxtInputParam3.Enabled = true;
                            lblInputParam3.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最小值ScaleRMin");
                            lblInputParam4.Text = "纵向缩放最大值";
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"].ToString();
                            lblInputParam4.Visible = dtxtInputParam4.Visible = dtxtInputParam4.Enabled = true;
                            lblInputParam4.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最大值ScaleRMax");
                            lblInputParam5.Text = "横向缩放最小值";
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"].ToString();
                            lblInputParam5.Visible = dtxtInputParam5.Visible = dtxtInputParam5.Enabled = true;
                            lblInputParam5.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最小值ScaleCMin");
                            lblInputParam6.Text = "横向缩放最大值";
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"].ToString();
                            lblInputParam6.Visible = dtxtInputParam6.Visible = dtxtInputParam6.Enabled = true;
                            lblInputParam6.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最大值ScaleCMax");
                            lblInputParam7.Text = "最小分数";
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"].ToString();
                            lblInputParam7.Visible = dtxtInputParam7.Visible = dtxtInputParam7.Enabled = true;
                            lblInputParam7.MouseHover += (s, e) => ShowToolTip((Control)s, "被找到的模板最小分数MinScore");
                            lblInputParam8.Text = "期望个数";
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"].ToString();
                            lblInputParam8.Visible = dtxtInputParam8.Visible = dtxtInputParam8.Enabled = true;
                            lblInputParam8.MouseHover += (s, e) => ShowToolTip((Control)s, "要找到的模板最多的实例数NumMatches,'0'则找到所有可能的匹配");
                            lblInputParam9.Text = "最大重叠比例";
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"].ToString();
                            lblInputParam9.Visible = dtxtInputParam9.Visible = dtxtInputParam9.Enabled = true;
                            lblInputParam9.MouseHover += (s, e) => ShowToolTip((Control)s, "允许找到的模型实例的最大重叠比例MaxOverlap[较小的值会避免找到多个相似的匹配]");
                            lblInputParam10.Text = "ResultType";
                            // This indexer is reached only in this branch. A stored parameter set
                            // without ResultType matters only once this type is selected, just as
                            // SubPixel matters only for the shape branch.
                            dtxtInputParam10.Text = Subject.Params.Inputs["ResultType"].ToString();
                            // Disabled as in the shape branch, so ResultType can be seen but not
                            // edited in this panel.
                            lblInputParam10.Visible = dtxtInputParam10.Visible = !(dtxtInputParam10.Enabled = false);
                            lblInputParam10.MouseHover += (s, e) => ShowToolTip((Control)s, "计算精度的设置ResultType['1'得到亚像素精度]");
                            lblInputParam11.Text = "搜索时金字塔的层级";
                            dtxtInputParam11.Text = Subject.Params.Inputs["NumLevels"].ToString();
                            lblInputParam11.Visible = dtxtInputParam11.Visible = !(dtxtInputParam11.Enabled = false);
                            lblInputParam11.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时金字塔的层级");
                            lblInputParam12.Text = "贪婪度";
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"].ToString();
                            lblInputParam12.Visible = dtxtInputParam12.Visible = dtxtInputParam12.Enabled = true;
                            lblInputParam12.MouseHover += (s, e) => ShowToolTip((Control)s, "贪婪度,越小速度越快[一般都设为2,太小容易出现找不到的情况]");
                            lblInputParam13.Text = "最小数量";
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"].ToString();
                            lblInputParam13.Visible = dtxtInputParam13.Visible = dtxtInputParam13.Enabled = true;
                            lblInputParam13.MouseHover += (s, e) => ShowToolTip((Control)s, "匹配结果要求的最小数量");
                            lblInputParam14.Text = "最大数量";
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"].ToString();
                            lblInputParam14.Visible = dtxtInputParam14.Visible = dtxtInputParam14.Enabled = true;
                            lblInputParam14.MouseHover += (s, e) => ShowToolTip((Control)s, "匹配结果要求的最大数量");
                            lblModelParam1.Text = "金字塔的层级";
                            dtxtModelParam1.Text = "auto";
                            lblModelParam1.Visible = dtxtModelParam1.Visible = !(dtxtModelParam1.Enabled = false);
                            lblModelParam1.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时金字塔的层级NumLevels,'0'表示不使用金字塔");
                            lblModelParam2.Text = "角度步长";
                            dtxtModelParam2.Text = "auto";
                            lblModelParam2.Visible = dtxtModelParam2.Visible = !(dtxtModelParam2.Enabled = false);
                            lblModelParam2.MouseHover += (s, e) => ShowToolTip((Control)s, "角度范围内进行旋转的步长AngleStep,'auto'表示由系统自动选择合适的步长");
                            lblModelParam3.Text = "起始角度";
                            dtxtModelParam3.Text = "-5";
                            lblModelParam3.Visible = dtxtModelParam3.Visible = dtxtModelParam3.Enabled = true;
                            lblModelParam3.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的起始角度AngleStart");
                            lblModelParam4.Text = "角度范围";
                            dtxtModelParam4.Text = "10";
                            lblModelParam4.Visible = dtxtModelParam4.Visible = dtxtModelParam4.Enabled = true;
                            lblModelParam4.MouseHover += (s, e) => ShowToolTip((Control)s, "搜索时的角度范围AngleExtent,'0'表示无角度搜索");
                            lblModelParam5.Text = "纵向缩放最小值";
                            dtxtModelParam5.Text = "0.9";
                            lblModelParam5.Visible = dtxtModelParam5.Visible = dtxtModelParam5.Enabled = true;
                            lblModelParam5.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最小值ScaleRMin");
                            lblModelParam6.Text = "纵向缩放最大值";
                            dtxtModelParam6.Text = "1.1";
                            lblModelParam6.Visible = dtxtModelParam6.Visible = dtxtModelParam6.Enabled = true;
                            lblModelParam6.MouseHover += (s, e) => ShowToolTip((Control)s, "纵向缩放最大值ScaleRMax");
                            lblModelParam7.Text = "横向缩放最小值";
                            dtxtModelParam7.Text = "0.9";
                            lblModelParam7.Visible = dtxtModelParam7.Visible = dtxtModelParam7.Enabled = true;
                            lblModelParam7.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最小值ScaleCMin");
                            lblModelParam8.Text = "横向缩放最大值";
                            dtxtModelParam8.Text = "1.1";
                            lblModelParam8.Visible = dtxtModelParam8.Visible = dtxtModelParam8.Enabled = true;
                            lblModelParam8.MouseHover += (s, e) => ShowToolTip((Control)s, "横向缩放最大值ScaleCMax");
                            lblModelParam9.Text = "优化";
                            // "none" replaces the shape branch's "auto" for the optimization
                            // option. The box is disabled, so it shows the value without letting
                            // it be changed here.
                            dtxtModelParam9.Text = "none";
                            lblModelParam9.Visible = dtxtModelParam9.Visible = !(dtxtModelParam9.Enabled = false);
                            lblModelParam9.MouseHover += (s, e) => ShowToolTip((Control)s, "影响形状模型创建时的速度和精度的优化选项Optimization");
                            lblModelParam10.Text = "极性";
                            dtxtModelParam10.Text = "ignore_local_polarity";
                            lblModelParam10.Visible = dtxtModelParam10.Visible = !(dtxtModelParam10.Enabled = false);
                            lblModelParam10.MouseHover += (s, e) => ShowToolTip((Control)s, "极性信息的度量方法Metric");
                            lblModelParam11.Text = "对比度参数";
                            dtxtModelParam11.Text = "auto";
                            lblModelParam11.Visible = dtxtModelParam11.Visible = !(dtxtModelParam11.Enabled = false);
                            lblModelParam11.MouseHover += (s, e) => ShowToolTip((Control)s, "创建模板时的对比度Contrast");
                            lblModelParam12.Text = "最小对比度参数";
                            dtxtModelParam12.Text = "10";
                            lblModelParam12.Visible = dtxtModelParam12.Visible = dtxtModelParam12.Enabled = true;
                            lblModelParam12.MouseHover += (s, e) => ShowToolTip((Control)s, "模型匹配过程中考虑的最小对比度MinContrast");
                            // Ends the template layout, which also leaves 14 input pairs and 12
                            // model pairs visible, the same counts as the shape layout.
                            break;
                    }
                }
            }));
        }
    }

}
