/*
 * Runs a contact form that sends a fixed message to a list of recipients, naming the address the
 * user typed. The constructor stores the body template, subject and comma-separated recipients,
 * picks the HTML text for the current locale with a French fallback, and wires EnterCommand to
 * OnEnterPressed. OnEnterPressed checks the typed address, then SendEmail builds and sends the
 * message through the static SmtpHost and SmtpPort, which all instances share. The outcome lands
 * in ResultText. Locale changes refresh Name and HtmlFile.
 */
namespace Bellabex.Modules.Dysplay.ProductSheet
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Dymbrary.Models;
    using Dymbrary.Utils;
    using Dymbrary.ViewModels;
    using Prism.Commands;
    using System.Net.Mail;
    using System.Net;
    using System;
    using Dymbrary.Localization;
    using System.Windows.Media;
    using System.Windows;

    public class MailViewModel : BaseViewModel, IDysplayModule, IHtmlTextModule
    {

        private string _mailBody;

        /// <summary>
        /// The mail server that SendEmail uses.
        /// </summary>
        public static string SmtpHost { get; set; } = "smtp.mailserver.example";

        /// <summary>
        /// Static like SmtpHost, so a change applies to every instance and to the next SendEmail
        /// call.
        /// </summary>
        public static int SmtpPort { get; set; } = 25;

        public string HtmlFile
        {
            get { return _htmlFile; }
            set { _htmlFile = value; OnPropertyChanged("HtmlFile"); }
        }

        public Dictionary<ELanguage, string> HtmlDescriptions { get; set; }

        public Dictionary<ELanguage, string> ProductNames { get; set; }

        public string MailBody
        {
            get
            {
                return _mailBody;
            }
            set
            {
                _mailBody = value;
                OnPropertyChanged("MailBody");
            }
        }

        private bool _copyTo;

        public bool CopyTo
        {
            get
            {
                return _copyTo;
            }
            set
            {
                _copyTo = value;
                OnPropertyChanged("CopyTo");
            }
        }

        private string _mailSubject;

        public string MailSubject
        {
            get
            {
                return _mailSubject;
            }
            set
            {
                _mailSubject = value;
                OnPropertyChanged("MailSubject");
            }
        }

        private string _resultText;

        public string ResultText
        {
            get
            {
                return _resultText;
            }
            set
            {
                _resultText = value;
                OnPropertyChanged("ResultText");
            }
        }

        private string _mailBoxText;

        public string MailBoxText
        {
            get
            {
                return _mailBoxText;
            }
            set
            {
                _mailBoxText = value;
                OnPropertyChanged("MailBoxText");
            }
        }

        #region IDysplayModule Members

        /// <summary>
        /// Set in the constructor to run OnEnterPressed.
        /// </summary>
        public ICommand EnterCommand { get; set; }

        private string _name;
        private string _htmlFile;
        private string[] _addresses;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string[] Addresses
        {
            get { return _addresses; }
            set
            {
                _addresses = value;
                OnPropertyChanged("Addresses");
            }
        }

        private StreamGeometry _icon;
        public StreamGeometry Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public MailViewModel(Dictionary<ELanguage, string> htmlFeatures, string name, string mail, string objectMail, string addresses)
        {
            HtmlDescriptions = htmlFeatures;
            MailSubject = objectMail;
            MailBody = mail;
            Addresses = addresses.Split(',');
            Name = Dysplay.Modules_Contact;
            // FindResource throws if the key is absent. The as cast leaves Icon null if the
            // resource is not a StreamGeometry.
            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(MailView), "ContacMenutIcon")) as StreamGeometry;

            ELanguage language;
            // If the locale name does not parse, HtmlFile stays unset. A parsed language with no
            // entry falls back to French, and a missing French entry throws KeyNotFoundException.
            if (Dymbrary.Models.ELanguageExtensions.TryParse(ResourceManagerService.CurrentLocale.Name, out language))
                HtmlFile = HtmlDescriptions.ContainsKey(language) ? HtmlDescriptions[language] : HtmlDescriptions[ELanguage.French];

            EnterCommand = new DelegateCommand(OnEnterPressed);

            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnEnterPressed()
        {
            // Validation runs before any SMTP work, so an invalid address only sets the message
            // and never reaches SendEmail.
            if (!RegexUtilities.IsValidEmail(MailBoxText))
            {
                ResultText = "Mail invalide";
                return;
            }
            ResultText = SendEmail(MailBoxText) ? "Mail envoyé avec succès." : "Echec de l'envoi du mail";
        }

        /// <summary>
        /// Repeats the constructor's language choice for the new locale, with the same French
        /// fallback. HtmlDescriptions itself is not reloaded.
        /// </summary>
        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Contact;

            ELanguage language;
            if (Dymbrary.Models.ELanguageExtensions.TryParse(e.NewLocale.Name, out language))
                HtmlFile = HtmlDescriptions.ContainsKey(language) ? HtmlDescriptions[language] : HtmlDescriptions[ELanguage.French];
        }

        #endregion

        /// <summary>
        /// Returns false whenever any step throws, from building addresses to sending, so callers
        /// see only success or failure and not the cause. A null text skips sending and still
        /// returns true.
        /// </summary>
        public bool SendEmail(string text)
        {
            try
            {
                using var smtpClient = new SmtpClient
                {
                    Host = SmtpHost,
                    Port = SmtpPort,
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential("<smtp-user>", "<smtp-password>"),
                };
                if (text != null)
                {
                    var completeMail = MailBody + "\n\nContact : " + text;

                    if (CopyTo)
                    {
                        completeMail += " \n\n(Mail reçu en copie)";
                    }

                    // The typed address is both the sender and, with CopyTo, the blind-copy
                    // recipient. Both MailMessage and SmtpClient are disposed when the try block
                    // ends.
                    using var mailMessage = new MailMessage
                    {
                        From = new MailAddress(text, "Bellabex"),
                        Subject = MailSubject,
                        Body = completeMail,
                    };

                    foreach (var address in Addresses)
                    {
                        mailMessage.To.Add(address);
                    }

                    if (CopyTo)
                    {
                        mailMessage.Bcc.Add(text);
                    }

                    // SmtpClient.Send blocks until the server answers, so the thread running the
                    // command waits for it.
                    smtpClient.Send(mailMessage);
                }

                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
