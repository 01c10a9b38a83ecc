// Stand-in for the maker's DravaVia library: its namespace, until its classes are needed.
namespace DravaVia
{
}
