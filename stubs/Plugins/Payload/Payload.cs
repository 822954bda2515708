// Stand-in for the Payload library (with its Soomla store and profile wrappers): the game only imports
// these namespaces.
namespace Payload.Utils { }
namespace Payload.Controls { }
namespace Payload.Gameplay { }
namespace Payload.Gameplay.Data { }
namespace Payload.Gameplay.UI { }
namespace Payload.Notification.UI { }
namespace Payload.Lib.Soomla { }
namespace Payload.Lib.Soomla.Profile { }
namespace Payload.Lib.Soomla.Store { }
