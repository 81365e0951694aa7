/*
 * Plain data holder for three byte values, Type, Value and SideValue, with no logic.
 */
using System;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public class EffectSpeedModel
    {
        public byte Type { get; set; }

        public byte Value { get; set; }

        public byte SideValue { get; set; }
    }
}
