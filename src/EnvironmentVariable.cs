namespace SAInterfaceLibrary
{
  /// <summary>
  /// Simple data structure to encapsulate an environment variable and a value.
  /// </summary>
  public class EnvironmentVariable
  {
    private string _name;
    private string _value;

    public EnvironmentVariable(string name, string value)
    {
      _name = name;
      _value = value;
    }

    public EnvironmentVariable()
    {
    }

    public string Name
    {
      set { _name = value; }
      get { return _name; }
    }

    public string Value
    {
      set { _value = value; }
      get { return _value; }
    }
  }
}
