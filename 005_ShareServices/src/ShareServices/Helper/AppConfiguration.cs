/*
 * Process-wide upload size limit, as a byte count plus its display label.
 */
namespace ShareServices.Helper
{
    public static class AppConfiguration
    {
        public static int FileSize = 104857600;
        public static string FileSizeString = "100MB";
    }
}
