// Stand-in for HandyControl: maps its XAML namespace to the stand-in's controls and markup.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Interactivity")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Tools.Extension")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]
