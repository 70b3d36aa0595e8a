/*
 * Declares the settable fields of one registration record: name parts, company, postal address,
 * phone, fax, mail and a flag for update information.
 */
namespace MelmeNix.Application.ApplicationDialogs.ServiceInterface
{
    /// <summary>
    /// The data that the product registration sends.
    /// </summary>
    public interface IRegistrationInfo
    {
        string Appellation { get; set; }

        string FirstName { get; set; }

        string Surname { get; set; }

        string Company { get; set; }

        string Address { get; set; }

        string ZipCode { get; set; }

        string City { get; set; }

        string Country { get; set; }

        string Phone { get; set; }

        string Fax { get; set; }

        string Mail { get; set; }

        bool IsInformedAboutUpdate { get; set; }
    }
}
