namespace UpControlLib
{
  /// <summary>
  /// Registry places of the products.
  /// </summary>
  public static class UpRegistry
  {
    /// <summary>
    /// Path under HKEY_LOCAL_MACHINE where the products keep their keys
    /// </summary>
    public const string KeyPath = @"SOFTWARE\UP\";
  }
}
