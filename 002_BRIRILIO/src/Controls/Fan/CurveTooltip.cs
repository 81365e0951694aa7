/*
 * Fan-curve tooltip control that shows a temperature text and a percent text in two parts of its
 * template. The static constructor makes WPF use the default style keyed by this type.
 * OnApplyTemplate looks up the two text parts, and SetTooltip then writes into them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRIRILIO.Controls.Fan
{
    [TemplatePart(Name = ElementTempBlock, Type = typeof(Label))]
    [TemplatePart(Name = ElementPercentBlock, Type = typeof(Label))]
    public class CurveTooltip : Control
    {
        #region Constants

        private const string ElementTempBlock = "PART_TempBlock";
        private const string ElementPercentBlock = "PART_PercentBlock";

        #endregion

        #region Fields

        private TextBlock _tempLabel;
        private TextBlock _percentLabel;

        #endregion

        #region Constructors

        static CurveTooltip() =>
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CurveTooltip),
                new FrameworkPropertyMetadata(typeof(CurveTooltip)));
        
        #endregion
        
        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _tempLabel = (TextBlock) GetTemplateChild(ElementTempBlock);
            _percentLabel = (TextBlock) GetTemplateChild(ElementPercentBlock);
        }
        
        #endregion

        #region Public Functions

        /// <summary>
        /// Call this only after the template has been applied, because the parts are looked up
        /// there and are null before that. The template must supply both parts.
        /// </summary>
        public void SetTooltip(string temp, string percent)
        {
            _tempLabel.Text = temp;
            _percentLabel.Text = percent;
        }
        
        #endregion
    }
}
