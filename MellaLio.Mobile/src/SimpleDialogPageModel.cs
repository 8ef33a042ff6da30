/*
 * Page model for a simple popup whose only action, CloseCommand, pops this popup through
 * CoreMethods.
 */
using Shiny.Hosting;
using System.Windows.Input;
namespace MellaLio.Mobile
{
    public class SimpleDialogPageModel : BasePageModel


    {
        public SimpleDialogPageModel()
        {
             
            CloseCommand = new Command(async () => await CoreMethods.PopPopupPageModel(this, true));
            
            
        }

        
       
       

        public override void Init(object initData)
        {
            
            base.Init(initData);
        
            // The cast throws if initData is not a boxed int, for example when it is null.
            _ = (int) initData;




        }
        private ICommand  closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand;
            }

            set
            {
                // Skips the notification when the same command is assigned again.
                if (object.Equals(closeCommand, value))
                    return;
                closeCommand = value;
                NotifyPropertyChanged();
            }
        }
       
    }
}
