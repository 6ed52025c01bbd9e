/*
 * Declares Encrypt and Decrypt, each mapping one string to another string.
 */
namespace Daldemex.JALVIREL.App.Services;

public interface IAESEncryptDecrypt
{
    string Encrypt(string elem);
    string Decrypt(string elem);
}
