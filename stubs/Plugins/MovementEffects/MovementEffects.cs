// Stand-in for the More Effective Coroutines plug-in (namespace MovementEffects): the game only imports its
// namespace.
namespace MovementEffects { }
