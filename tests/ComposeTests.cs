public class ComposeTests
{
}
