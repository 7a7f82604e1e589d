public class LendRecordElementView : TTB.Views.BaseElementView
{
}
