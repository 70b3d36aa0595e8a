using System.ComponentModel.Composition;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.ServiceInterface;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    /// <summary>
    /// Verwaltet die Informationen, die für die Registrierung benötigt werden.
    /// </summary>
    [Export(typeof(IRegistrationInfo))]
    public class RegistrationInfo : ViewModelBase, IRegistrationInfo
    {
        /// <summary>
        /// Member holding the property Appellation.
        /// </summary>
        private string _appellation = string.Empty;

        /// <summary>
        /// Member holding the property FirstName.
        /// </summary>
        private string _firstName = string.Empty;

        /// <summary>
        /// Member holding the property Surname.
        /// </summary>
        private string _surname = string.Empty;

        /// <summary>
        /// Member holding the property Company.
        /// </summary>
        private string _company = string.Empty;

        /// <summary>
        /// Member holding the property Address.
        /// </summary>
        private string _address = string.Empty;

        /// <summary>
        /// Member holding the property ZipCode.
        /// </summary>
        private string _zipCode = string.Empty;

        /// <summary>
        /// Member holding the property City.
        /// </summary>
        private string _city = string.Empty;

        /// <summary>
        /// Member holding the property Country.
        /// </summary>
        private string _country = string.Empty;

        /// <summary>
        /// Member holding the property Phone.
        /// </summary>
        private string _phone = string.Empty;

        /// <summary>
        /// Member holding the property Fax.
        /// </summary>
        private string _fax = string.Empty;

        /// <summary>
        /// Member holding the property Mail.
        /// </summary>
        private string _mail = string.Empty;

        /// <summary>
        /// Member holding the property IsInformedAboutUpdate.
        /// </summary>
        private bool _isInformedAboutUpdate;

        /// <summary>
        /// Name of the property Appellation
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _appellationArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Appellation);

        /// <summary>
        /// Name of the property FirstName
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _firstNameArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.FirstName);

        /// <summary>
        /// Name of the property Surname
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _surnameNameArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Surname);

        /// <summary>
        /// Name of the property Company
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _companyArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Company);

        /// <summary>
        /// Name of the property Address
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _addressArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Address);

        /// <summary>
        /// Name of the property ZipCode
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _zipCodeArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.ZipCode);

        /// <summary>
        /// Name of the property City
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _cityArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.City);

        /// <summary>
        /// Name of the property Country
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _countryArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Country);

        /// <summary>
        /// Name of the property Phone
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _phoneArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Phone);

        /// <summary>
        /// Name of the property Fax
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _faxArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Fax);

        /// <summary>
        /// Name of the property Mail
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _mailArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.Mail);

        /// <summary>
        /// Name of the property IsInformedAboutUpdate
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _isInformedAboutUpdateArgs = ObservableHelper.CreateArgs<RegistrationInfo>(args => args.IsInformedAboutUpdate);

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationInfo"/> class. Constructor.
        /// </summary>
        public RegistrationInfo()
        {
        }

        /// <summary>
        /// Gets or set the appellation
        /// </summary>
        public string Appellation
        {
            get
            {
                return _appellation;
            }

            // The setter raises a change notification on every assignment, even when the value is
            // the same, so bound commands re-query their can-execute state each time. Assigning
            // null here makes the Trim calls in the view model throw.
            set
            {
                _appellation = value;
                NotifyPropertyChanged(_appellationArgs);
            }
        }

        /// <summary>
        /// Gets or set the first name
        /// </summary>
        public string FirstName
        {
            get
            {
                return _firstName;
            }

            // FirstName is a required field, so each change can enable or disable Send and Print.
            set
            {
                _firstName = value;
                NotifyPropertyChanged(_firstNameArgs);
            }
        }

        /// <summary>
        /// Gets or set the surname
        /// </summary>
        public string Surname
        {
            get
            {
                return _surname;
            }

            // The change arguments field for Surname has a different name from the others, but it
            // is still built from the Surname property expression.
            set
            {
                _surname = value;
                NotifyPropertyChanged(_surnameNameArgs);
            }
        }

        /// <summary>
        /// Gets or set the company
        /// </summary>
        public string Company
        {
            get
            {
                return _company;
            }

            set
            {
                _company = value;
                NotifyPropertyChanged(_companyArgs);
            }
        }

        /// <summary>
        /// Gets or set the address
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }

            // Address is required, and it is passed through URL encoding in the mail body, so line
            // breaks and special characters survive only in encoded form.
            set
            {
                _address = value;
                NotifyPropertyChanged(_addressArgs);
            }
        }

        /// <summary>
        /// Gets or set the zip code
        /// </summary>
        public string ZipCode
        {
            get
            {
                return _zipCode;
            }

            set
            {
                _zipCode = value;
                NotifyPropertyChanged(_zipCodeArgs);
            }
        }

        /// <summary>
        /// Gets or set the city
        /// </summary>
        public string City
        {
            get
            {
                return _city;
            }

            set
            {
                _city = value;
                NotifyPropertyChanged(_cityArgs);
            }
        }

        /// <summary>
        /// Gets or set the country
        /// </summary>
        public string Country
        {
            get
            {
                return _country;
            }

            set
            {
                _country = value;
                NotifyPropertyChanged(_countryArgs);
            }
        }

        /// <summary>
        /// Gets or set the phone number
        /// </summary>
        public string Phone
        {
            get
            {
                return _phone;
            }

            set
            {
                _phone = value;
                NotifyPropertyChanged(_phoneArgs);
            }
        }

        /// <summary>
        /// Gets or set the fax
        /// </summary>
        public string Fax
        {
            get
            {
                return _fax;
            }

            // Fax is optional and is left out of IsRequiredFilledIn. It is still trimmed in both
            // bodies, so it must not be null.
            set
            {
                _fax = value;
                NotifyPropertyChanged(_faxArgs);
            }
        }

        /// <summary>
        /// Gets or set the mail address
        /// </summary>
        public string Mail
        {
            get
            {
                return _mail;
            }

            set
            {
                _mail = value;
                NotifyPropertyChanged(_mailArgs);
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether the informed about update check box is checked.
        /// </summary>
        public bool IsInformedAboutUpdate
        {
            get
            {
                return _isInformedAboutUpdate;
            }
            
            // The checkbox is sent as "X" when checked and as a single space when not; IsEmpty
            // ignores it, so a form with only this box ticked still counts as empty.
            set
            {
                _isInformedAboutUpdate = value;
                NotifyPropertyChanged(_isInformedAboutUpdateArgs);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the instance contains no text data
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // IsEmpty is true only when all eleven text fields are null or empty; a single
                // character in any field, even a space, makes it false. Unlike IsRequiredFilledIn,
                // it also checks the optional fields.
                return
                    string.IsNullOrEmpty(Appellation) &&
                    string.IsNullOrEmpty(FirstName) &&
                    string.IsNullOrEmpty(Surname) &&
                    string.IsNullOrEmpty(Company) &&
                    string.IsNullOrEmpty(Address) &&
                    string.IsNullOrEmpty(ZipCode) &&
                    string.IsNullOrEmpty(City) &&
                    string.IsNullOrEmpty(Country) &&
                    string.IsNullOrEmpty(Phone) &&
                    string.IsNullOrEmpty(Fax) &&
                    string.IsNullOrEmpty(Mail);
            }
        }
    }
}
