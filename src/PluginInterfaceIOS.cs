/// <summary>
/// An iOS counterpart of PluginInterface that adds no members of its own.
/// </summary>
public class PluginInterfaceIOS : PluginInterface
{
}
