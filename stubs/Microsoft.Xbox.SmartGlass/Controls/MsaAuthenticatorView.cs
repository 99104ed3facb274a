// Stand-in for the console companion SDK's sign-in view (Microsoft.Xbox.SmartGlass.Controls, not
// rebuilt): a phone element that, once initialized with a client id, answers each login signed in
// and prints its answer.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Xbox.SmartGlass
{
    public static class AuthInfo
    {
        public const string DefaultPolicy = "default";
    }
}

namespace Microsoft.Xbox.SmartGlass.Controls
{
    public class MsaAuthenticatorView : FrameworkElement
    {
        private IDictionary<Microsoft.Xbox.SmartGlass.Environment, string> _clientIds;

        public event EventHandler<AuthenticationEventArgs> AuthenticationComplete;

        public void Initialize(IDictionary<Microsoft.Xbox.SmartGlass.Environment, string> environmentToClientId, string policy)
        {
            _clientIds = environmentToClientId;
        }

        /// <summary>
        /// Signed in when a client id was given for the retail environment, failed otherwise.
        /// </summary>
        public void Login()
        {
            bool signedIn = _clientIds != null && _clientIds.ContainsKey(Microsoft.Xbox.SmartGlass.Environment.Retail);
            Console.WriteLine("[SmartGlass] sign-in: " + (signedIn ? "signed in" : "failed"));
            if (AuthenticationComplete != null)
            {
                AuthenticationComplete(this, new AuthenticationEventArgs(signedIn, !signedIn));
            }
        }

        /// <summary>
        /// No account is kept between logins, so there is nothing to sign out.
        /// </summary>
        public void Logout()
        {
        }
    }

    public class AuthenticationEventArgs : EventArgs
    {
        public AuthenticationEventArgs(bool isAuthenticated, bool failed)
        {
            IsAuthenticated = isAuthenticated;
            Failed = failed;
        }

        public bool IsAuthenticated { get; private set; }

        public bool Failed { get; private set; }
    }
}
