/*
 * Describes one navigation entry: a language key for its label, a data object and a Type, all
 * fixed at construction. Text is looked up through LangProvider on each read and re-announced on a
 * language change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using HandyControl.Properties.Langs;
using System;

namespace BRIRILIO.Model
{
    public class NavigationModel : LocalizationModel
    {
        private string textKey;

        public string Text => LangProvider.GetLang(TextKey);

        public string TextKey => textKey;

        private object data;

        public object Data => data;

        private Type type;

        public Type Type => type;

        public NavigationModel(string textKey, object data, Type type) : base(nameof(Text))
        {
            this.textKey = textKey;
            this.data = data;
            this.type = type;
        }
    }
}
