/*
 * Checks the masked text box two ways. One test posts field values through PageHost with the
 * Submit button and searches the rendered HTML for each validator's message. The other asks the
 * component model whether Required would be written to markup. Each Post makes its own first GET
 * for the hidden fields, so the three posts share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using controlLib.Example;
using Xunit;

namespace controlLib.Tests
{
    /// <summary>
    /// Posts values to the example page through real page requests, so that the validators run in
    /// the page's life cycle.
    /// </summary>
    public class MaskedTextBoxTests
    {
        [Fact]
        public void PostbackShowsTheMessageOfEachFailingValidator()
        {
            // The example page is expected in the page/ subfolder of the test output folder.
            PageHost host = PageHost.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "page"));

            // An empty Age must show only the required message, not the whole-number one. "5"
            // breaks letters-only, and "1234" fits neither Zip form.
            string page = host.Post("Default.aspx", new Dictionary<string, string> { { "Age", "" }, { "FirstName", "5" }, { "Zip", "1234" } }, "Submit");
            Assert.Contains(">Age is required<", page);
            Assert.DoesNotContain(">Age must be a whole number<", page);
            Assert.Contains(">First name takes letters only<", page);
            Assert.Contains(">Zip must be 12345 or 12345-6789<", page);

            page = host.Post("Default.aspx", new Dictionary<string, string> { { "Age", "42" }, { "FirstName", "Bob" }, { "Zip", "12345" } }, "Submit");
            // With all three values valid, the posted first name is rendered back into its input.
            Assert.Contains("value=\"Bob\"", page);
            // The test reads the absence of any red-styled element as no validator message
            // showing.
            Assert.DoesNotContain("style=\"color:Red;\"", page);

            // Only Age is posted: "4x" is not empty, so the required check passes while the number
            // check fails.
            page = host.Post("Default.aspx", new Dictionary<string, string> { { "Age", "4x" } }, "Submit");
            Assert.Contains(">Age must be a whole number<", page);
            Assert.DoesNotContain(">Age is required<", page);
        }

        [Fact]
        public void TheDesignerWritesRequiredToTheMarkupOnlyWhenItIsSet()
        {
            MaskedTextBox box = new MaskedTextBox();
            PropertyDescriptor required = TypeDescriptor.GetProperties(box)["Required"];
            // A new box reports nothing to serialize; setting Required to true changes that.
            Assert.False(required.ShouldSerializeValue(box));
            box.Required = true;
            Assert.True(required.ShouldSerializeValue(box));
        }
    }
}
