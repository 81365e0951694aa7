/*
 * Holds one fan's name, duty value, speed text and selected static setting, and sends changes to
 * the device through the mode-switch view model. The FanValue and FanStatic setters store the
 * value and then write. The WithoutUpdate setters only store and notify, so values can be filled
 * in without a write.
 */
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Model
{
    public class FanModel : BaseViewModel
    {
        public string FanName { get; set; }

        public byte FanValue
        {
            get => fanValue;
            // Values above 100 are stored as 100 before the write, so 150 becomes 100.
            set
            {
                if (value < 0)
                    fanValue = 0;
                else if (value > 100)
                    fanValue = 100;
                else
                    fanValue = value;
                Write();
            }
        }

        public string FanSpeed
        {
            get => fanSpeed;
            set
            {
                // Only stores and notifies, with no write.
                fanSpeed = value;
                OnPropertyChanged(nameof(FanSpeed));
            }
        }

        public FanStaticModel FanStatic
        {
            get => fanStatic;
            set
            {
                fanStatic = value;
                Write();
            }
        }
        public byte FanValueWithoutUpdate
        {
            set
            {
                fanValue = value;
                OnPropertyChanged(nameof(FanValue));
            }
        }

        public FanStaticModel FanStaticWithoutUpdate
        {
            set
            {
                fanStatic = value;
                OnPropertyChanged(nameof(FanStatic));
            }
        }

        private byte fanValue;
        private string fanSpeed;
        private FanStaticModel fanStatic;


        public FanModel(string fanName)
        {
            FanName = fanName;
        }

        public void Write()
        {
            // Every write goes through the shared mode-switch instance, so
            // ModeSwitchViewModel.Current must already be set.
            ModeSwitchViewModel.Current.UpdateWithLoading();
        }
    }

    public class FanStaticModel
    {
        public string Title { get; set; }
        public byte Data { get; set; }

        public FanStaticModel(string title, byte data)
        {
            Title = title;
            Data = data;
        }
    }
}
