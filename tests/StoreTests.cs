public class StoreTests
{
}
