using System.Runtime.CompilerServices;

// the tests reach the internals that the game's parts share
[assembly: InternalsVisibleTo("Tests")]
