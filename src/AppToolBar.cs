/// <summary>
/// Tool bar that hands a click on an ActionToolBarButton to the button's handler, if the
/// handler has the action enabled.
/// </summary>
public sealed class AppToolBar : System.Windows.Forms.ToolBar
{
	protected override void OnButtonClick(System.Windows.Forms.ToolBarButtonClickEventArgs e)
	{
		base.OnButtonClick(e);
		ActionToolBarButton button = e.Button as ActionToolBarButton;
		if (button != null && button.GetHandler().IsActionEnabled(button, button.GetActionId(), button.Tag))
			button.GetHandler().DoAction(button, button.GetActionId(), button.Tag);
	}
}
