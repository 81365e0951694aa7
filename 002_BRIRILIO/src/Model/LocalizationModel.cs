/*
 * Base for models whose shown text depends on the current language. The constructor registers with
 * WeakReferenceMessenger.Default for LanguageMessage. Each message then raises PropertyChanged for
 * every name passed in, and with no names nothing is raised.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using HandyControl.Properties.Langs;

namespace BRIRILIO.Model
{
    public abstract class LocalizationModel: ObservableObject
    {
        private readonly string[] _propertyNames;

            public LocalizationModel(params string[] propertyNames)
            {
                _propertyNames = propertyNames;
                WeakReferenceMessenger.Default.Register<LanguageMessage>(this, OnLanguageMessage);
            }

            private void OnLanguageMessage(object recipient, LanguageMessage message)
            {
                foreach (var propertyName in _propertyNames)
                {
                    OnPropertyChanged(propertyName);
                }
            }
    }
}
