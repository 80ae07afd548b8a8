/*
 * State levels and the personal-data flag given to each reported item.
 */
namespace ELRORIA.InstallInfo
{
    public enum ItemState
    {
        Normal      = 0,
        Warning     = 1,
        Error       = 2,
        Information = 3
    }

    public enum HasPii
    {
        Yes = 0, 
        No = 1
    }
}
