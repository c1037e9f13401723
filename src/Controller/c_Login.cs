using System.Threading.Tasks;
using Hangover.Model;
using Hangover.Pagine;
using Hangover.Sistema;

namespace Hangover.Controller
{
    public static class c_Login
    {
        /// <summary>
        /// Signs in with the credentials Memoria saved at the last login, as the login popup does;
        /// with none saved nothing happens and the login page stays.
        /// </summary>
        public static async Task autoLogin(cp_LoginPage pagina)
        {
            string[] credenziali = Memoria.Instance.getCredenziali();
            if (credenziali[0] == null)
            {
                return;
            }

            await App.mostraIndicatoreCaricamento();

            var response = await PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();
            if (response.data.online == false)
            {
                await App.dismissLoandingIndicator();
                await App.mostraAvviso(response.data.reason);
                return;
            }

            if (response.data.isAppUpdated() == false && App.DEVELOPMENT == false)
            {
                await App.dismissLoandingIndicator();
                await App.mostraPopupDownload();
                return;
            }

            Utente user = await Login.DefaultLogin.login(credenziali[0], credenziali[1]);
            if (user == null)
            {
                await App.dismissLoandingIndicator();
                return;
            }
            pagina.Login(user);
        }
    }
}
