using System.Runtime.CompilerServices;

// TeamRepositoryClient(string preferenceFileName) is the constructor kept for tests: it reads a
// given preferences file without the process-wide client.
[assembly: InternalsVisibleTo("Tests")]
