/*
 * Declares an empty context type whose only member is a parameterless constructor.
 */
namespace Guna.UI2.Licensing
{
    #region

    class LicenseContext
    {
        public LicenseContext()
        {
        }
    }

    #endregion
}
