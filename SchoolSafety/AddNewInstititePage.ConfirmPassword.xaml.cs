/*
 * Validates the password when the confirm-password entry loses focus, checking minimum length,
 * then spaces, then the match. The first failing check shows a localized alert, clears the confirm
 * field and moves focus back to the password entry, so only one message appears per unfocus.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SchoolSafety
{
    public partial class AddNewInstititePage : ContentPage
    {
        private async void Entry_Confrm_password_Unfocused(object sender, FocusEventArgs e)
        {

            // A null or empty password skips every check and leaves the confirm field untouched.
            if (!string.IsNullOrEmpty(Entry_password.Text))
            {
                // Length is counted after trimming, so "abc   " (six characters) counts as three
                // and fails here.
                if (Entry_password.Text.Trim().Length < 6)
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("AddNewInstitite", "V_Entry_Confrm_password_Length", "Minimum length of password should be 6 (six)!"), App.Btn_OK);
                    Entry_Confrm_password.Text = null;                    
                    Entry_password.Focus();
                }
                else if (Entry_password.Text.Contains(" "))
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("AddNewInstitite", "V_Entry_Confrm_password_Blank", "Blank Space not allowed in password!"), App.Btn_OK);
                    Entry_Confrm_password.Text = null;
                    Entry_password.Focus();
                }
                else if (Entry_password.Text != Entry_Confrm_password.Text)
                {
                    await DisplayAlert(App.AppName, await App.LableTextAsync("AddNewInstitite", "V_Entry_Confrm_password_Notmatched", "Password and confirm password not matched!"), App.Btn_OK);
                    Entry_Confrm_password.Text = null;
                    Entry_password.Focus();
                }
            }          
        }
    }
}
