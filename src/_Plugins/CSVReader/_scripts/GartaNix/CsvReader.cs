/// <summary>
/// Two parser states: one named for reading an ID, the other for reading a value.
/// </summary>
internal enum EParseFileSteps {
	ReadID,
	ReadValue
};
