// Namespaces that the scripts import but that hold nothing.
namespace Ai
{
}

namespace Collector
{
}

namespace Cywar
{
}

namespace Pawn.AI
{
}

namespace Pawn.Traps
{
}

namespace Pawn.Communication
{
}

namespace Pawn.Stats.Setters
{
}

namespace Pawn.Stats.Modifiers
{
}

namespace Core.Communication
{
}

namespace Core.CameraControl
{
}

namespace Core.Localization
{
}

namespace Core.GameState
{
}

namespace Core.Creation
{
}
