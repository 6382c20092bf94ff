/*
 * Keeps the dialog service passed at construction for subclasses to use.
 */
using Acr.UserDialogs;
using EvneTec.Helpers;

namespace EvneTec.ViewModels
{
	public abstract class AbstractViewModel : ObservableObject
	{
		protected AbstractViewModel(IUserDialogs dialogs)
		{
			Dialogs = dialogs;
		}

		protected IUserDialogs Dialogs { get; }
	}
}
