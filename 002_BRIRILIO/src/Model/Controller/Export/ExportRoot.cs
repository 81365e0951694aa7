/*
 * Top-level export object holding rainbow color nodes and the exported channels.
 */
using BRIRILIO.Model.Controller.ViewObject;

namespace BRIRILIO.Model.Controller.Export;

public class ExportRoot
{
    public RainbowColorNodeModel[] RainbowColorNodes { get; set; }

    public ExportChannel[] Channels { get; set; }
}
