/*
 * Checks the static lookups by code over an array in which code 2 appears twice, so the tests show
 * which match wins and what a miss returns.
 */
using Dravenex.Windows;

namespace BelroZa.Tests
{
    public class GenericItemDataTests
    {
        // Built through the initializer: the constructors' overloads take WPF's ImageSource,
        // which a test here cannot compile against.
        private static readonly GenericItemData<int>[] Items =
        {
            new GenericItemData<int> { Text = "one", Code = 1 },
            new GenericItemData<int> { Text = "two", Code = 2 },
            new GenericItemData<int> { Text = "second two", Code = 2 },
        };

        [Fact]
        public void FindItemByCodeGivesTheFirstMatchOrMinusOne()
        {
            // Code 2 sits at indexes 1 and 2, and the first of these, 1, is returned.
            Assert.Equal(1, GenericItemData<int>.FindItemByCode(Items, 2));
            Assert.Equal(-1, GenericItemData<int>.FindItemByCode(Items, 3));
        }

        [Fact]
        public void GetItemByCodeGivesTheItemOrNull()
        {
            // The item found for code 2 is the one whose text is two, not second two.
            Assert.Equal("two", GenericItemData<int>.GetItemByCode(Items, 2).ToString());
            Assert.Null(GenericItemData<int>.GetItemByCode(Items, 3));
        }
    }
}
