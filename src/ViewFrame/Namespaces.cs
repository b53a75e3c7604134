// ViewSave, ViewSceneFilter and ViewSchemePreview import ViewFrame.Command and ViewSettings imports ViewFrame.Engine,
// but nothing from either namespace is used; declaring the namespaces is enough for the using-directives.
namespace ViewFrame.Command
{
}

namespace ViewFrame.Engine
{
}
