/*
 * Declares an asynchronous save of one contact given as seven text fields.
 */
namespace Jk
{
    using System.Threading.Tasks;

    public interface IContactsService
    {
        Task SaveContact(string organizationName, string street, string plz, string city, string number, string fax, string email);
    }
}
