// ViewSave, ViewSceneFilter and ViewSchemePreview import ViewFrame.Command and ViewSettings imports ViewFrame.Engine,
// but nothing from either namespace is used; C# only accepts the using-directives if each namespace holds a type.
namespace ViewFrame.Command
{
	internal static class CommandNamespace
	{
	}
}

namespace ViewFrame.Engine
{
	internal static class EngineNamespace
	{
	}
}
