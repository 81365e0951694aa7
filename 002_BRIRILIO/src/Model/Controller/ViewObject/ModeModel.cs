/*
 * Pairs a language key with a byte Type, both fixed at construction. Text is resolved through
 * LangProvider on each read, and the base class re-announces it on a language change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HandyControl.Properties.Langs;
using System;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public class ModeModel : LocalizationModel
    {
        private string textKey;

        public string Text => LangProvider.GetLang(TextKey);

        public string TextKey => textKey;

        private byte type;

        public byte Type => type;

        public ModeModel(string textKey, byte type) : base(nameof(Text))
        {
            this.textKey = textKey;
            this.type = type;
        }
    }
}
