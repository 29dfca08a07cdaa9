/// <summary>
/// Base of every master row; a row's fields are its properties, set from the master JSON.
/// </summary>
public class MasterBase {
}
