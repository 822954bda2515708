// Namespaces of the studio's libraries that framework files import but take no type from; declared
// empty so those imports resolve.
namespace Solmevio.SPOT.Server { }
namespace Solmevio.Authentication { }
namespace Solmevio.Comm.Network { }
namespace Solmevio.Gameplay { }
