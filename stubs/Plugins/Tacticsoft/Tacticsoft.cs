// Stand-in for the Tacticsoft table-view plug-in: the game only imports its namespace.
namespace Tacticsoft { }
