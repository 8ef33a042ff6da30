/*
 * A popup page that takes its page model through the constructor and binds its XAML view to it.
 */
using Mopups.Pages;                                                                                                                                                                                                                                                                                                                                                                    

 namespace MellaLio.Mobile;

 public partial class CancelInterventionSignUpPage : PopupPage
 {
     /// <summary>
     /// The model is used as given, with no null check, so a null model leaves the bindings without
     /// a source.
     /// </summary>
     public CancelInterventionSignUpPage(CancelInterventionSignUpPageModel vm)
     {
         // Builds the elements declared in XAML; the binding context is assigned afterwards and
         // flows to them.
         this.InitializeComponent();
         // The XAML's compiled bindings expect this model type for SignUp.InterventionName,
         // Message, CancelCommand and CloseCommand.
         this.BindingContext = vm;
     }
 }
