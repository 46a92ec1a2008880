namespace ModuleControler
{
    /// <summary>
    /// The device link a modules search looks for; SearchModules takes it as an int.
    /// </summary>
    public enum ModelType
    {
        BlueTooth = 1,
        USB = 2
    }
}
