/*
 * Holds a major version number, a GUID string and a description together as one value.
 */
namespace ELRORIA.InstallInfo {
  internal struct ISGuidAndDescr {
    public int MajorVersion;
    public string GUID;
    public string Description;

    public ISGuidAndDescr(int v, string g, string d) {
      MajorVersion = v;
      GUID = g;
      Description = d;
    }
  }
}
