/*
 * Hashes a password, returning its salt via out, and validates a password against a stored hash
 * and salt.
 */
namespace MelmeNix.Application.Services {
    public interface ISecurePasswordService {
        string HashPassword(string password, out string salt);

        bool ValidPassword(string passwordToValidate, string hashedPassword, string salt);
    }
}
