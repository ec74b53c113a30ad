/*
 * Draws foundation design results as charts against foundation breadth, with one curve per
 * length-to-breadth ratio. For every breadth and ratio it builds an Assay from the current project
 * and runs CalcZ and then CalcShear. It converts the results into the project's unit system and
 * passes them to Dynamic Data Display line graphs. RebuildChartsFromProject redraws the allowable
 * pressure, settlement and subgrade charts, then calls InitUIBearingCapacity to redraw the
 * parametric chart. UpdatePressureSum plots settlement for a user-entered stress against the
 * allowable settlement line. Combo box handlers are detached while the boxes are refilled, and the
 * Tag values on the stress box and the ratio box hold the last plotted input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using SoilOfficeLibrary.BL;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Filters;
using Microsoft.Research.DynamicDataDisplay.Common;

namespace SOFoundation.UserInterface
{
    /// <summary>
    /// Interaction logic for ucpBearingCapacity.xaml
    /// </summary>
    public sealed partial class ucpBearingCapacity : UserControl
    {
        /// <summary>
        /// The chart array is filled before InitUI, because InitUI walks it. The selection handlers
        /// are attached only after InitUI has filled the combo boxes and set their indexes, so that
        /// setup does not start any chart computation.
        /// </summary>
        public ucpBearingCapacity(wdMasterWindow Parent)
        {
            InitializeComponent();
            MasterWindow = Parent;
            _ChartPlotter = new ChartPlotter[] { AllowableBearingCapacityChart, SettlementChart, ParametricChart, KsAverageChart, KsCenterChart, KsCornerChart, ModulusChart, ResultChart };
            InitUI();
            ShearMethodBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            WaterEffectBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            ParametricRatioBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            SettlementRatioBox.SelectionChanged += ComboBox_Settlement_L_B_SelectionChanged;
        }

        // Fields
        private wdMasterWindow MasterWindow;    // Pointer to the MasterWindow
        /// <summary>
        /// Every chart on the control, kept in one array so that InitUI can set their background
        /// and RebuildChartsFromProject can clear and retitle them in one loop.
        /// </summary>
        private ChartPlotter[] _ChartPlotter;

        /// <summary>
        /// Converts the entered stress from the old unit system into base units with
        /// UnitConvertFrom, then into the new system with UnitConvertTo, so the same physical
        /// stress stays entered. It then retitles and redraws every chart in the new units.
        /// UpdatePressureSum compares the converted number with the stored Tag, so a changed value
        /// redraws the result chart.
        /// </summary>
        public void OnUnitSystemChanged(UnitSystem CurrentUnitSystem, UnitSystem? OldUnitSystem)
        {
            double? Temp;
            // Only a valid positive entry is converted. An invalid entry is left as typed, and
            // CheckTextBox_Settlement_Pressure marks it with a warning or error background.
            if (CheckTextBox_Settlement_Pressure(out Temp))
            {
                PressureTextBox.Text = MasterWindow.CurrentProject.UnitConvertTo(MasterWindow.CurrentProject.UnitConvertFrom((double)Temp, Unit.Pressure, (UnitSystem)OldUnitSystem), Unit.Pressure, CurrentUnitSystem).ToString();
            }
            PressureLabel.Content = string.Format("Stress q (at foundation level) [{0}]", MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem));
            RebuildChartsFromProject(true);
            UpdatePressureSum(false);
        } // OnUnitSystemChanged

        /// <summary>
        /// One-time setup of the combo boxes, chart backgrounds, result chart titles and legends.
        /// It runs in the constructor before any SelectionChanged handler is attached.
        /// </summary>
        private void InitUI()
        {
            ShearMethodBox.FillWithEnum(typeof(ShearFailureMethod));
            WaterEffectBox.FillWithEnum(typeof(WaterEffect));
            ParametricRatioBox.FillWithList(MasterWindow.CurrentProject.LB_List);
            SettlementRatioBox.FillWithList(MasterWindow.CurrentProject.LB_List);
            // Index 0 of both ratio boxes is the ALL entry. The drawing methods read index 0 as
            // "plot every ratio" and otherwise parse the selected item as a single ratio.
            ParametricRatioBox.Items.Insert(0, Title.ALL.ToString());
            ParametricRatioBox.SelectedIndex = 0;
            SettlementRatioBox.Items.Insert(0, Title.ALL.ToString());
            SettlementRatioBox.SelectedIndex = 0;

            try
            {
                // The white background is applied only when both divisions succeed. A role whose
                // integer value is 4, or an Unmodifiable value that converts to 1, makes a divisor
                // zero. The DivideByZeroException then skips the loop, and the empty catch leaves
                // every chart's background unchanged.
                int ignored1 = 100 / ((int)MasterWindow.License.UserRole - 4);
                int ignored2 = 100 / (Convert.ToInt16(MasterWindow.CurrentProject.Unmodifiable) - 1);
                foreach (var Item in _ChartPlotter)
                    Item.Background = System.Windows.Media.Brushes.White;
            }
            catch { }

            // Gives ResultChart its axis titles up front, so it shows labelled axes before any
            // stress has been entered.
            ResultChart.RemoveUserElements();
            ResultChart.Children.Add(new HorizontalAxisTitle { Content = Title.FOUNDATION_BREADTH.ToString() });
            ResultChart.Children.Add(new VerticalAxisTitle { Content = Title.SETTLEMENT.ToString() + " [" + MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem) + "]" });
            // The ResultChart legend sits 10 units from the top left. For SettlementChart, NaN
            // clears the left and top offsets so that the right and bottom offsets place its
            // legend.
            ResultChart.Legend.LegendLeft = ResultChart.Legend.LegendTop = 10;
            SettlementChart.Legend.LegendLeft = SettlementChart.Legend.LegendTop = double.NaN;
            SettlementChart.Legend.LegendRight = SettlementChart.Legend.LegendBottom = 10;
        } // InitUI

        /// <summary>
        /// Brings the combo boxes in line with the current project without drawing anything.
        /// Handlers are detached first, so SelectByValue, the refills and the SelectedIndex resets
        /// do not each start a redraw. They are reattached afterwards so later user changes redraw
        /// again.
        /// </summary>
        public void ReloadFromProject()
        {
            ShearMethodBox.SelectionChanged -= ComboBox_BearingCapacity_SelectionChanged;
            WaterEffectBox.SelectionChanged -= ComboBox_BearingCapacity_SelectionChanged;
            ParametricRatioBox.SelectionChanged -= ComboBox_BearingCapacity_SelectionChanged;
            SettlementRatioBox.SelectionChanged -= ComboBox_Settlement_L_B_SelectionChanged;
            ShearMethodBox.SelectByValue(MasterWindow.CurrentProject.ShearFailureMethod.ToString());
            WaterEffectBox.SelectByValue(MasterWindow.CurrentProject.WaterEffect.ToString());
            // Both ratio boxes are refilled from LB_List, because the reloaded project may carry a
            // different list of ratios. The ALL entry is then put back at index 0.
            ParametricRatioBox.FillWithList(MasterWindow.CurrentProject.LB_List);
            SettlementRatioBox.FillWithList(MasterWindow.CurrentProject.LB_List);
            ParametricRatioBox.Items.Insert(0, Title.ALL.ToString());
            ParametricRatioBox.SelectedIndex = 0;
            SettlementRatioBox.Items.Insert(0, Title.ALL.ToString());
            SettlementRatioBox.SelectedIndex = 0;
            ShearMethodBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            WaterEffectBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            ParametricRatioBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            SettlementRatioBox.SelectionChanged += ComboBox_Settlement_L_B_SelectionChanged;
            PressureLabel.Content = string.Format("Stress q (at foundation level) [{0}]", MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem));
            // Clearing the stored stress makes the Tag check in UpdatePressureSum fail, so the
            // next call redraws even if the text in the box has not changed.
            PressureTextBox.Tag = null;
        } // ReloadFromProject

        /// <summary>
        /// One handler serves the shear method, water effect and parametric ratio boxes. Whichever
        /// box fires, the parametric chart is redrawn with the waiting form shown.
        /// </summary>
        private void ComboBox_BearingCapacity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A method change can change the list of ratios, so ParametricRatioBox is rebuilt
            // first.
            if (sender == ShearMethodBox)
            {
                string OldSelectedValue = ParametricRatioBox.SelectedValue.ToString();
                // Detached so that refilling ParametricRatioBox does not start a second redraw
                // before the one at the end of this handler.
                ParametricRatioBox.SelectionChanged -= ComboBox_BearingCapacity_SelectionChanged;
                ShearFailureMethod MethodTemp = (ShearFailureMethod)Enum.Parse(typeof(ShearFailureMethod), ((ListItem)ShearMethodBox.SelectedItem).Value);
                // Navy_1986 offers only the ratios 1 and 10. Every other method offers the
                // project's _LB_List.
                if (MethodTemp == ShearFailureMethod.Navy_1986)
                    ParametricRatioBox.FillWithList(new List<double> { 1, 10 });
                else
                    ParametricRatioBox.FillWithList(MasterWindow.CurrentProject._LB_List);
                ParametricRatioBox.Items.Insert(0, Title.ALL.ToString());
                // Tries to reselect the ratio that was chosen before the refill. If that text is
                // missing from the new list, for example "2" after switching to Navy_1986,
                // SelectedValue stays null and the next line falls back to ALL.
                ParametricRatioBox.SelectedValue = OldSelectedValue;
                if (ParametricRatioBox.SelectedValue == null)
                    ParametricRatioBox.SelectedIndex = 0;
                ParametricRatioBox.SelectionChanged += ComboBox_BearingCapacity_SelectionChanged;
            }
            // InitUIBearingCapacity reads the method and ratio from the boxes themselves, not from
            // the event args, so one call covers whichever box changed.
            InitUIBearingCapacity(true);
        } // ComboBox_BearingCapacity_SelectionChanged

        /// <summary>
        /// Redraws ParametricChart from the current combo selections. For each ratio and each
        /// breadth it computes three pressures and plots them as three curves that share one color.
        /// The empty catch swallows any exception from calculation or plotting. The finally block
        /// hides the waiting form only when this call showed it.
        /// </summary>
        private void InitUIBearingCapacity(bool ShowWaitingForm)
        {
            try
            {
                if (ShowWaitingForm)
                    MasterWindow.ShowWaitingForm();

                // The method comes from ShearMethodBox here, whereas RebuildChartsFromProject
                // takes it from the project.
                ShearFailureMethod MethodTemp = (ShearFailureMethod)Enum.Parse(typeof(ShearFailureMethod), ((ListItem)ShearMethodBox.SelectedItem).Value);

                int BreadthLength = MasterWindow.CurrentProject.FoundationBreadth_List.Count;
                List<double> LB_RatioCollection = new List<double>();
                // ALL at index 0 selects every ratio, using the same Navy_1986 rule as the box's
                // list. Any other index parses the one selected ratio.
                if (ParametricRatioBox.SelectedIndex != 0)
                    LB_RatioCollection.Add(double.Parse(ParametricRatioBox.SelectedItem.ToString()));
                else
                    LB_RatioCollection = MethodTemp == ShearFailureMethod.Navy_1986 ? new List<double> { 1, 10 } : MasterWindow.CurrentProject._LB_List;
                // A single breadth source supplies X for every curve. Each result array is filled
                // in the same breadth order, so a point's X and Y pair up by index.
                EnumerableDataSource<double> BreadthSource = new EnumerableDataSource<double>(MasterWindow.CurrentProject.FoundationBreadth_List);
                BreadthSource.SetXMapping(Breadth => Breadth);

                int LB_Iterator = 0;
                // Old curves, marker graphs and the cursor readout are removed before new ones are
                // added, so repeated redraws do not stack graphs. Axis titles are other child
                // types and stay in place.
                IListExtensions.RemoveAll(ParametricChart.Children, typeof(LineGraph));
                IListExtensions.RemoveAll(ParametricChart.Children, typeof(ElementMarkerPointsGraph));
                IListExtensions.RemoveAll(ParametricChart.Children, typeof(CursorCoordinateGraph));
                foreach (double LB_Ratio in LB_RatioCollection)
                {
                    double[] ResultsTemp_Q_Shear_All = new double[BreadthLength];
                    double[] ResultsTemp_Q_Settlement = new double[BreadthLength];
                    double[] ResultsTemp_BearingCapacity_Q_All = new double[BreadthLength];
                    int iterator = 0;
                    foreach (double Breadth in MasterWindow.CurrentProject.FoundationBreadth_List)
                    {
                        // Length is the ratio times the breadth; for example, breadth 2 and ratio
                        // 3 give length 6. A ratio exactly equal to 1.0 is Square, a ratio at or
                        // above StripFactor is Strip, and anything else is Rectangular. If
                        // StripFactor were 10, ratio 3 would be Rectangular and ratio 10 would be
                        // Strip.
                        Assay Sample = new Assay
                        {
                            Project = MasterWindow.CurrentProject,
                            Breadth = Breadth,
                            Length = LB_Ratio * Breadth,
                            Shape = LB_Ratio == 1.0 ? Shape.Square : (LB_Ratio >= MasterWindow.CurrentProject.StripFactor ? Shape.Strip : Shape.Rectangular)
                        };
                        // CalcZ runs before CalcShear in all three drawing loops, and the results
                        // are read only after both calls.
                        Sample.CalcZ();
                        Sample.CalcShear(MethodTemp);
                        // Results are converted from base units into the project's display
                        // pressure unit before plotting.
                        ResultsTemp_Q_Shear_All[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.Q_sh_all, Unit.Pressure, MasterWindow.CurrentProject.UnitSystem);
                        ResultsTemp_Q_Settlement[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.SettlementQ, Unit.Pressure, MasterWindow.CurrentProject.UnitSystem);
                        ResultsTemp_BearingCapacity_Q_All[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.Q_Allowable, Unit.Pressure, MasterWindow.CurrentProject.UnitSystem);
                        iterator++;
                    } // foreach (var Breadth in Breadth_List)

                    EnumerableDataSource<double> ResultsTemp_BearingCapacity_QN = new EnumerableDataSource<double>(ResultsTemp_Q_Settlement);
                    ResultsTemp_BearingCapacity_QN.SetYMapping(Settlement => Settlement);
                    // Each point's tooltip is formatted from its value and the current pressure
                    // unit title.
                    ResultsTemp_BearingCapacity_QN.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843392), x, MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)));

                    EnumerableDataSource<double> ResultsTemp_BearingCapacity_QS = new EnumerableDataSource<double>(ResultsTemp_Q_Shear_All);
                    ResultsTemp_BearingCapacity_QS.SetYMapping(ShearFailure => ShearFailure);
                    ResultsTemp_BearingCapacity_QS.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843415), x, MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)));

                    EnumerableDataSource<double> ResultsTemp_BearingCapacity_QB = new EnumerableDataSource<double>(ResultsTemp_BearingCapacity_Q_All);
                    ResultsTemp_BearingCapacity_QB.SetYMapping(BearingCapacity => BearingCapacity);
                    ResultsTemp_BearingCapacity_QB.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843435), x, MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)));

                    // Only the first of the three curves for a ratio carries the "B/L = ratio"
                    // legend entry, so the legend lists one entry per ratio.
                    ParametricChart.AddLineGraph(
                        new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_QN),
                        new Pen(SOColor.Get(LB_Iterator), 3.0),
                        new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                        new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                    // A hidden, zero-height legend item keeps the shear curve out of the legend.
                    // The allowable curve below is handled the same way.
                    PenDescription ShearDescription = new PenDescription();
                    ShearDescription.LegendItem.Height = 0;
                    ShearDescription.LegendItem.Visibility = Visibility.Hidden;
                    ParametricChart.AddLineGraph(
                        new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_QS),
                        new Pen(SOColor.Get(LB_Iterator), 3.0),
                        new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                        ShearDescription);

                    PenDescription AllowableDescription = new PenDescription();
                    AllowableDescription.LegendItem.Height = 0;
                    AllowableDescription.LegendItem.Visibility = Visibility.Hidden;
                    // The post-increment inside the last call's Fill uses the current color index
                    // first and then advances it. All three curves of a ratio therefore share one
                    // color, and the next ratio gets the next color.
                    ParametricChart.AddLineGraph(
                        new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_QB),
                        new Pen(SOColor.Get(LB_Iterator), 3.0),
                        new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator++) },
                        AllowableDescription);
                } // foreach (var LB_Ratio in LB_RatioCollection)

                // The cursor readout is added after the curves, mirroring its removal at the start
                // of each redraw.
                ParametricChart.Children.Add(new CursorCoordinateGraph());
                // Re-applies the three show check boxes to the new graphs. Without this call,
                // every new curve would be visible.
                CheckBox_BearingCapacity_ShowAllowlableBC_Clicked(null, null);
            }
            catch { }
            finally
            {
                if (ShowWaitingForm)
                    MasterWindow.HideWaitingForm();
            }
        } // InitUIBearingCapacity

        /// <summary>
        /// Redraws all charts from the project's own settings, using its shear method and every
        /// ratio in LB_List, then calls InitUIBearingCapacity for the parametric chart.
        /// ShowWaitingForm is passed only to that final call, so the loops in this method run
        /// without the waiting form.
        /// </summary>
        public void RebuildChartsFromProject(bool ShowWaitingForm)
        {
            // A Flexible project shows the three Ks tabs and hides the modulus tab. Any other
            // rigidity does the reverse.
            if (MasterWindow.CurrentProject.Rigidity == Rigidity.Flexible)
            {
                KsAverageTab.Visibility = KsCenterTab.Visibility = KsCornerTab.Visibility = Visibility.Visible;
                ModulusTab.Visibility = Visibility.Collapsed;
            }
            else
            {
                KsAverageTab.Visibility = KsCenterTab.Visibility = KsCornerTab.Visibility = Visibility.Collapsed;
                ModulusTab.Visibility = Visibility.Visible;
            }

            foreach (ChartPlotter Plotter in _ChartPlotter)
            {
                // RemoveUserElements clears every chart, including ResultChart and
                // ParametricChart, which get only their titles back here. Their curves return only
                // through UpdatePressureSum and through the InitUIBearingCapacity call at the end
                // of this method.
                Plotter.RemoveUserElements();
                Plotter.Children.Add(new HorizontalAxisTitle { Content = Title.FOUNDATION_BREADTH.ToString() });
                if (Plotter == AllowableBearingCapacityChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795844092), MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == SettlementChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843083), MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == KsAverageChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843112), MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == KsCenterChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843121), MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == KsCornerChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843147), MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == ModulusChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843173), MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == ParametricChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = string.Format(StringDecoder.DecodeString(-1795843200), MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)) });
                else if (Plotter == ResultChart)
                    Plotter.Children.Add(new VerticalAxisTitle { Content = Title.SETTLEMENT.ToString() + " [" + MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem) + "]" });
            }

            // The shear method is read from the project here, not from ShearMethodBox.
            ShearFailureMethod MethodTemp = MasterWindow.CurrentProject.ShearFailureMethod;
            int BreadthLength = MasterWindow.CurrentProject.FoundationBreadth_List.Count;
            EnumerableDataSource<double> BreadthSource = new EnumerableDataSource<double>(MasterWindow.CurrentProject.FoundationBreadth_List);
            BreadthSource.SetXMapping(Breadth => Breadth);

            int LB_Iterator = 0;
            foreach (double LB_Ratio in MasterWindow.CurrentProject.LB_List)
            {
                double[] ResultsTemp_Settlement = new double[BreadthLength];
                double[] ResultsTemp_BearingCapacity_Q_All = new double[BreadthLength];
                double[] ResultsTemp_BearingCapacity_Ks_Average = new double[BreadthLength];
                double[] ResultsTemp_BearingCapacity_Ks_Center = new double[BreadthLength];
                double[] ResultsTemp_BearingCapacity_Ks_Corner = new double[BreadthLength];
                int iterator = 0;
                // CalcAverageOfParameter runs on the project once per ratio, before that ratio's
                // Assays are built.
                MasterWindow.CurrentProject.CalcAverageOfParameter();
                foreach (double Breadth in MasterWindow.CurrentProject.FoundationBreadth_List)
                {
                    Assay Sample = new Assay
                    {
                        Project = MasterWindow.CurrentProject,
                        Breadth = Breadth,
                        Length = LB_Ratio * Breadth,
                        Shape = LB_Ratio == 1.0 ? Shape.Square : (LB_Ratio >= MasterWindow.CurrentProject.StripFactor ? Shape.Strip : Shape.Rectangular)
                    };
                    Sample.CalcZ();
                    Sample.CalcShear(MethodTemp);
                    ResultsTemp_BearingCapacity_Q_All[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.Q_Allowable, Unit.Pressure, MasterWindow.CurrentProject.UnitSystem);
                    // EffectLocation.Center plots center settlement at the allowable pressure. Any
                    // other value plots corner settlement.
                    ResultsTemp_Settlement[iterator] = MasterWindow.CurrentProject.UnitConvertTo(MasterWindow.CurrentProject.EffectLocation == EffectLocation.Center ? Sample.S_QAllowable_Center : Sample.S_QAllowable_Corner, Unit.Length, MasterWindow.CurrentProject.UnitSystem);
                    ResultsTemp_BearingCapacity_Ks_Center[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.KS_Center, Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem);
                    ResultsTemp_BearingCapacity_Ks_Corner[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.KS_Corner, Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem);
                    ResultsTemp_BearingCapacity_Ks_Average[iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.KS_Average, Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem);
                    iterator++;
                } // foreach (var Breadth in Breadth_List)

                EnumerableDataSource<double> ResultsTemp_BearingCapacity_QB = new EnumerableDataSource<double>(ResultsTemp_BearingCapacity_Q_All);
                ResultsTemp_BearingCapacity_QB.SetYMapping(BearingCapacity => BearingCapacity);
                ResultsTemp_BearingCapacity_QB.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843435), x, MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)));

                EnumerableDataSource<double> ResultsTemp_BearingCapacity_Settlement = new EnumerableDataSource<double>(ResultsTemp_Settlement);
                ResultsTemp_BearingCapacity_Settlement.SetYMapping(Settlement => Settlement);
                ResultsTemp_BearingCapacity_Settlement.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843458), x, MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem)));

                EnumerableDataSource<double> ResultsTemp_BearingCapacity_KS_Center = new EnumerableDataSource<double>(ResultsTemp_BearingCapacity_Ks_Center);
                ResultsTemp_BearingCapacity_KS_Center.SetYMapping(Ks_Center => Ks_Center);
                // The center tooltip takes one more format argument than the others, chosen by
                // whether the project is Flexible.
                ResultsTemp_BearingCapacity_KS_Center.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843495), x, MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem),
                    MasterWindow.CurrentProject.Rigidity == Rigidity.Flexible ? StringDecoder.DecodeString(-1795843536) : StringDecoder.DecodeString(-1795843516)));

                EnumerableDataSource<double> ResultsTemp_BearingCapacity_KS_Corner = new EnumerableDataSource<double>(ResultsTemp_BearingCapacity_Ks_Corner);
                ResultsTemp_BearingCapacity_KS_Corner.SetYMapping(Ks_Corner => Ks_Corner);
                ResultsTemp_BearingCapacity_KS_Corner.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843539), x, MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)));

                EnumerableDataSource<double> ResultsTemp_BearingCapacity_KS_Average = new EnumerableDataSource<double>(ResultsTemp_BearingCapacity_Ks_Average);
                ResultsTemp_BearingCapacity_KS_Average.SetYMapping(Ks_Average => Ks_Average);
                ResultsTemp_BearingCapacity_KS_Average.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795843573), x, MasterWindow.CurrentProject.UnitTitle(Unit.PressureFactor, MasterWindow.CurrentProject.UnitSystem)));

                // Each ratio adds one curve to each of six charts, all in the same color.
                // LB_Iterator advances only in the last call, the ModulusChart one.
                AllowableBearingCapacityChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_QB),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                SettlementChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_Settlement),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                KsCenterChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_KS_Center),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                KsCornerChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_KS_Corner),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                KsAverageChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_KS_Average),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));

                ModulusChart.AddLineGraph(
                    new CompositeDataSource(BreadthSource, ResultsTemp_BearingCapacity_KS_Center),
                    new Pen(SOColor.Get(LB_Iterator), 3.0),
                    new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator++) },
                    new PenDescription(string.Format("B/L = {0}", LB_Ratio)));
            } // foreach (var LB_Ratio in LB_List)

            // Cursor readouts are added after all curves, one per chart drawn in this method.
            AllowableBearingCapacityChart.Children.Add(new CursorCoordinateGraph());
            SettlementChart.Children.Add(new CursorCoordinateGraph());
            KsCenterChart.Children.Add(new CursorCoordinateGraph());
            KsCornerChart.Children.Add(new CursorCoordinateGraph());
            KsAverageChart.Children.Add(new CursorCoordinateGraph());
            ModulusChart.Children.Add(new CursorCoordinateGraph());
            {
                // Limits the settlement chart's Y range to 0 through the allowable settlement plus
                // 10 percent. For example, an allowable settlement of 25 in display units gives a
                // range of 0 to 27.5. The old restrictions are cleared first, so repeated rebuilds
                // do not stack them.
                DomainRestriction drp = new DomainRestriction();
                double Limit = MasterWindow.CurrentProject.UnitConvertTo(MasterWindow.CurrentProject.AllowableSettlement, Unit.Length, MasterWindow.CurrentProject.UnitSystem); Limit += 0.1 * Limit;
                drp.Y = new DisplayRange(0, Limit);
                SettlementChart.Viewport.Restrictions.Clear();
                SettlementChart.Viewport.Restrictions.Add(drp);
                // The parametric chart is drawn last, and it is the only step here that may show
                // the waiting form.
                InitUIBearingCapacity(ShowWaitingForm);
            }
        } // RebuildChartsFromProject

        /// <summary>
        /// Shows or hides the parametric curves by kind. The counting relies on each AddLineGraph
        /// call with a marker adding a line graph and then its marker graph, so every ratio gives
        /// six matching children in a fixed order. MyCounter/2 selects settlement (0), shear (1) or
        /// allowable (2), and the modulo restarts the count at the next ratio. For example, a
        /// MyCounter of 3 gives 1, so ShowShearBox decides.
        /// </summary>
        private void CheckBox_BearingCapacity_ShowAllowlableBC_Clicked(object sender, RoutedEventArgs e)
        {
            // Returns when ParametricChart is still null. sender and e are not read, which lets
            // InitUIBearingCapacity call this method with nulls.
            if (ParametricChart == null) return;
            int MyCounter = 0;
            bool Show = true;
            foreach (var Child in ParametricChart.Children)
            {
                // Other children, such as axis titles and the cursor readout, do not advance the
                // counter.
                if (Child is LineGraph || Child is ElementMarkerPointsGraph)
                {
                    switch (MyCounter / 2)
                    {
                        case 0: Show = ShowSettlementBox.IsChecked.Value; break;
                        case 1: Show = ShowShearBox.IsChecked.Value; break;
                        case 2: Show = ShowAllowableBox.IsChecked.Value; break;
                    }
                    (Child as PointsGraphBase).Visibility = Show ? Visibility.Visible : Visibility.Hidden;
                    MyCounter = (MyCounter + 1) % 6;
                }
            }
        }

        private void ComboBox_BearingCapacity_L_B_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        } // ComboBox_BearingCapacity_L_B_SelectionChanged

        /// <summary>
        /// A new ratio choice in SettlementRatioBox recomputes the settlement chart; the Tag check
        /// in UpdatePressureSum skips an unchanged input.
        /// </summary>
        private void ComboBox_Settlement_L_B_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePressureSum(true);
        } // ComboBox_Settlement_L_B_SelectionChanged

        /// <summary>
        /// The handler detaches itself, so it runs once per focus. GotFocus attaches it again.
        /// </summary>
        private void TextBox_Settlement_Pressure_LostFocus(object sender, RoutedEventArgs e)
        {
            PressureTextBox.LostFocus -= TextBox_Settlement_Pressure_LostFocus;
            UpdatePressureSum(true);
        } // TextBox_Settlement_Pressure_LostFocus

        /// <summary>
        /// SelectAll is queued at Input priority, so it runs after the pending input that gave the
        /// box focus has been handled and selects the whole entry. The LostFocus handler is
        /// attached here, so leaving the box commits the stress.
        /// </summary>
        private void TextBox_Settlement_Pressure_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox STemp = (TextBox)e.OriginalSource;
                STemp.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate()
                {
                    STemp.SelectAll();
                }));
                PressureTextBox.LostFocus += TextBox_Settlement_Pressure_LostFocus;
            }
        } // TextBox_Settlement_Pressure_GotFocus

        /// <summary>
        /// Returns true and sets Q only for a number greater than zero, and it resets the
        /// background and tooltip in that case. Zero or a negative number gets a warning color and
        /// message. Text that does not parse, including empty or blank text, gets an error color
        /// and message. For example, " 150 " gives 150, "0" gives a warning and "abc" gives an
        /// error.
        /// </summary>
        private bool CheckTextBox_Settlement_Pressure(out double? Q)
        {
            Q = null;
            double QTemp;
            string Message;
            // Trim lets surrounding spaces pass, and TryParse reads the number using the current
            // culture.
            if (double.TryParse(PressureTextBox.Text.Trim(), out QTemp))
            {
                if (QTemp > 0)
                {
                    PressureTextBox.Background = Brushes.White;
                    PressureTextBox.ToolTip = null;
                    Q = QTemp;
                    return true;
                }
                PressureTextBox.ToolTip = Message = Resources2.QAllowablePositiveError();
                MasterWindow.ShowMessage(Message, MessageType.Warning, 5);
                PressureTextBox.Background = MasterWindow.ValidationWarning;
                return false;
            }
            PressureTextBox.ToolTip = Message = Resources2.QAllowableInvalidError();
            MasterWindow.ShowMessage(Message, MessageType.Error, 5);
            PressureTextBox.Background = MasterWindow.ValidationError;
            return false;
        } // CheckTextBox_Settlement_Pressure

        /// <summary>
        /// Any change of the stress control redraws only the parametric chart.
        /// </summary>
        private void ComboBox_Pressure_ValueChanged(object sender, RoutedEventArgs e)
        {
            InitUIBearingCapacity(true);
        } // ComboBox_Pressure_ValueChanged

        /// <summary>
        /// Plots, on ResultChart, the settlement under the entered stress q against breadth for
        /// each selected ratio. It also draws a dashed line at the allowable settlement and writes
        /// the report text. It returns without drawing when the entry is invalid, or when both q
        /// and the ratio choice match the last drawn values held in the Tags.
        /// </summary>
        private void UpdatePressureSum(bool ShowWaitingForm)
        {
            double? q;
            int Iterator;
            int LB_Iterator;
            EnumerableDataSource<double> BreadthSource;
            EnumerableDataSource<double> ResultsTemp_AvgQ;
            CompositeDataSource Series;
            if (!CheckTextBox_Settlement_Pressure(out q)) return;

            // Checking for avoiding redrawing of graphs.
            if (PressureTextBox.Tag != null && SettlementRatioBox.Tag != null)
            {
                // q is known to be non-null here. The ratio is compared as text, against the
                // SelectedValue that was stored at the last drawing.
                if (((double)PressureTextBox.Tag).Equals(q) && SettlementRatioBox.Tag.ToString() == SettlementRatioBox.SelectedValue as string)
                    return;
            }
            // The Tags are stored before drawing, so a later call with the same input returns at
            // the check above, whatever this drawing does.
            PressureTextBox.Tag = q;
            SettlementRatioBox.Tag = SettlementRatioBox.SelectedValue;

            try
            {
                if (ShowWaitingForm)
                    MasterWindow.ShowWaitingForm();

                // Clears the previous curves and re-adds the axis titles in the current units.
                ResultChart.RemoveUserElements();
                ResultChart.Children.Add(new HorizontalAxisTitle { Content = Title.FOUNDATION_BREADTH.ToString() });
                ResultChart.Children.Add(new VerticalAxisTitle { Content = Title.SETTLEMENT.ToString() + " [" + MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem) + "]" });

                int BreadthLength = MasterWindow.CurrentProject.FoundationBreadth_List.Count;
                BreadthSource = new EnumerableDataSource<double>(MasterWindow.CurrentProject.FoundationBreadth_List);
                BreadthSource.SetXMapping(Breadth => Breadth);

                List<double> LB_RatioCollection = new List<double>();
                // The same ALL rule applies as for the parametric box, but without the Navy_1986
                // special case.
                if (SettlementRatioBox.SelectedIndex != 0)
                    LB_RatioCollection.Add(double.Parse(SettlementRatioBox.SelectedItem.ToString()));
                else
                    LB_RatioCollection = MasterWindow.CurrentProject.LB_List;
                LB_Iterator = 0;
                foreach (double LB_Ratio in LB_RatioCollection)
                {
                    Iterator = 0;
                    // The limit line and the report text are produced only while drawing the first
                    // ratio, so each redraw makes them once. Every breadth gets the same limit
                    // value, which makes the line horizontal.
                    if (LB_Iterator == 0)
                    {
                        double[] ResultsTemp_AvgQ_1 = new double[BreadthLength];
                        for (int k = 0; k < BreadthLength; k++)
                            ResultsTemp_AvgQ_1[k] = MasterWindow.CurrentProject.UnitConvertTo(MasterWindow.CurrentProject.AllowableSettlement, Unit.Length, MasterWindow.CurrentProject.UnitSystem);
                        ResultsTemp_AvgQ = new EnumerableDataSource<double>(ResultsTemp_AvgQ_1);
                        ResultsTemp_AvgQ.SetYMapping(Settlement => Settlement);
                        Series = new CompositeDataSource(BreadthSource, ResultsTemp_AvgQ);
                        Pen pen1 = new Pen(Brushes.Yellow, 2);
                        pen1.DashStyle = DashStyles.Dash;
                        ResultChart.AddLineGraph(Series, pen1, new CircleElementPointMarker { Size = 1.0, Brush = Brushes.Transparent, Fill = Brushes.Yellow }, new PenDescription(Title.SETTLEMENT_LIMIT.ToString()));
                        // The format is filled with q, the pressure unit, a line break, the
                        // allowable settlement in display units and the length unit, in that
                        // order.
                        ReportTextBox.Text = string.Format(SOString.Get(SOIndex.BEARING_CAPACITY_ANALYSIS_TEXTBOX_ALLOWABLEBC),
                            q, MasterWindow.CurrentProject.UnitTitle(Unit.Pressure, MasterWindow.CurrentProject.UnitSystem),
                            Environment.NewLine, 
                            MasterWindow.CurrentProject.UnitConvertTo(MasterWindow.CurrentProject.AllowableSettlement, Unit.Length, MasterWindow.CurrentProject.UnitSystem),
                            MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem));
                    }

                    double[] ResultsTemp_Data = new double[BreadthLength];
                    // CalcAverageOfParameter runs once per ratio, before that ratio's Assays are
                    // built, as in RebuildChartsFromProject.
                    MasterWindow.CurrentProject.CalcAverageOfParameter();
                    foreach (double Breadth in MasterWindow.CurrentProject.FoundationBreadth_List)
                    {
                        Assay Sample = new Assay
                        {
                            Project = MasterWindow.CurrentProject,
                            Breadth = Breadth,
                            Length = LB_Ratio * Breadth,
                            Shape = LB_Ratio == 1.0 ? Shape.Square : (LB_Ratio >= MasterWindow.CurrentProject.StripFactor ? Shape.Strip : Shape.Rectangular)
                        };
                        Sample.CalcZ();
                        Sample.CalcShear(MasterWindow.CurrentProject.ShearFailureMethod);
                        // q is in display units, so it is converted to base units with
                        // UnitConvertFrom before CalculateSettlement. The settlement result is
                        // then converted back into the display length unit.
                        ResultsTemp_Data[Iterator] = MasterWindow.CurrentProject.UnitConvertTo(Sample.CalculateSettlement(MasterWindow.CurrentProject.UnitConvertFrom((double)q, Unit.Pressure, MasterWindow.CurrentProject.UnitSystem)), Unit.Length, MasterWindow.CurrentProject.UnitSystem);
                        Iterator++;
                    }

                    ResultsTemp_AvgQ = new EnumerableDataSource<double>(ResultsTemp_Data);
                    ResultsTemp_AvgQ.SetYMapping(Settlement => Settlement);
                    ResultsTemp_AvgQ.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, x => string.Format(StringDecoder.DecodeString(-1795840534), x, MasterWindow.CurrentProject.UnitTitle(Unit.Length, MasterWindow.CurrentProject.UnitSystem)));

                    Series = new CompositeDataSource(BreadthSource, ResultsTemp_AvgQ);
                    // The color index counts only the ratios drawn here. With a single ratio
                    // selected, the curve takes the first color whatever that ratio's position in
                    // the list.
                    ResultChart.AddLineGraph(Series, new Pen(SOColor.Get(LB_Iterator), 3.0), new CircleElementPointMarker { Size = 7.5, Brush = Brushes.Transparent, Fill = SOColor.Get(LB_Iterator) }, new PenDescription(string.Format("B/L = {0}", LB_Ratio)));
                    LB_Iterator++;
                } // foreach (var LB_Ratio in LB_RatioCollection)

                ResultChart.Children.Add(new CursorCoordinateGraph());
            }
            catch { }
            finally
            {
                // The waiting form is hidden in finally whatever the ShowWaitingForm argument was.
                MasterWindow.HideWaitingForm();
            }
        } // UpdatePressureSum

        /// <summary>
        /// Enter commits the stress without leaving the box. If a later LostFocus repeats the same
        /// value, the Tag check stops a second redraw.
        /// </summary>
        private void TextBox_Settlement_Pressure_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
                UpdatePressureSum(true);
        }
    }
}
