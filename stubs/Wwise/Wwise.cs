// Stand-in for the Wwise audio integration (namespace AK.Wwise): the game only imports the namespace
// and uses none of its types, so it is empty.
namespace AK.Wwise { }
