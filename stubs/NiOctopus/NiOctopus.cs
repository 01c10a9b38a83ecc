// Stand-in for the maker's NiOctopus library: its namespace, until its classes are needed.
namespace NiOctopus
{
}
