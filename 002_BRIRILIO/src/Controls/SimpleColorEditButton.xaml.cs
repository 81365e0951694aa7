/*
 * Button that edits a Color through a HandyControl ColorPicker shown as a dialog. Clicking opens
 * the picker with the current colour. Confirm writes the picked colour back, while Cancel keeps
 * the old one. Either way the picker is closed, and RetainDialog, if set, is shown again.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRILIO.Controls;

public class SimpleColorEditButton : Button
{
	/// <summary>
	/// Binds two-way by default, so a confirmed pick flows back to the bound source without any
	/// extra binding setup.
	/// </summary>
	public static readonly DependencyProperty ColorProperty =
		DependencyProperty.Register("Color", typeof(Color), typeof(SimpleColorEditButton), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

	public Color Color
	{
		get { return (Color)GetValue(ColorProperty); }
		set { SetValue(ColorProperty, value); }
	}

	public static readonly DependencyProperty RetainDialogProperty =
		DependencyProperty.Register("RetainDialog", typeof(object), typeof(SimpleColorEditButton), new PropertyMetadata(null));

	public object RetainDialog
	{
		get { return GetValue(RetainDialogProperty); }
		set { SetValue(RetainDialogProperty, value); }
	}

	protected override void OnClick()
	{
		// The style is looked up by key with FindResource, which throws if no resource with that
		// key can be found.
		var picker = new ColorPicker
		{
			Style = (Style)FindResource("BRIRILIOColorPickerStyle"),
			SelectedBrush = new SolidColorBrush(Color)
		};
		picker.Canceled += (sender, e) => CloseDialog();
		picker.Confirmed += (sender, e) =>
		{
			Color = e.Info;
			CloseDialog();
		};
		Helper.DialogHelper.ShowDialog(picker);
	}

	private void CloseDialog()
	{
		Helper.DialogHelper.CloseDialog();
		// The picker replaces whatever dialog was open. Setting RetainDialog lets that dialog come
		// back once the picker closes.
		if (RetainDialog != null)
		{
			Helper.DialogHelper.ShowDialog(RetainDialog);
		}
	}
}
