// Stand-in for the DeltaDNA analytics plug-in: the game only imports its namespace.
namespace DeltaDNA { }
