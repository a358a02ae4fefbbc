/// <summary>
/// The notices that DiaryDocumentManager sends to its subscribers.
/// </summary>
public delegate void ActionHandler();

public delegate void ChangedHandler(object sender, object value);
