// Stand-in for the EC utility library: the game only imports its namespace EC.Utils.
namespace EC.Utils { }
