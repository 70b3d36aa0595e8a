using System.Runtime.CompilerServices;

// The scanning tests drive the part's internal scan arguments and service members.
[assembly: InternalsVisibleTo("SensorStudio2.Scanning.Tests")]
