/*
 * Checks that RelationManager calls the matching method on each relation in its
 * RelationItemContainer and reports per-relation success in a dictionary. It also checks that a
 * manager can be found by its id through the static Get, and that an update stops at the first
 * throwing relation unless resume is asked for.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace AlriDex.Common.Tests
{
    public class RelationManagerTests
    {
        /// <summary>
        /// Records each call by name and throws only after recording when Fails is set, so a test
        /// sees both the order of calls and where an update stopped.
        /// </summary>
        class Link : RelationBase
        {
            public List<string> Calls = new List<string>();
            public bool Fails;
            void run(string name) { Calls.Add(name); if (Fails) throw new InvalidOperationException(); }
            public override void UpdateDestination(object target) => run("Destination");
            public override void UpdateSource(object target) => run("Source");
            public override void Sync(object target) => run("Sync");
        }

        [Fact]
        public void EachUpdateCallsItsOwnMethodOnEveryLinkAndTheManagerIsFoundById()
        {
            var m = new RelationManager("rm-jobs");
            Link l1 = new Link(), l2 = new Link();
            m.RelationItemContainer.Add(l1);
            m.RelationItemContainer.Add(l2);

            m.UpdateSource(null);
            m.UpdateDestination(null);
            var result = m.UpdateSync(null);

            Assert.Equal(new[] { "Source", "Destination", "Sync" }, l2.Calls);
            Assert.True(result[l1] && result[l2]);
            Assert.Same(m, RelationManager.Get("rm-jobs"));
            Assert.Null(RelationManager.Get("rm-none"));
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 3)]
        public void AFailingLinkStopsTheUpdateUnlessResumeIsAsked(bool resume, int reported)
        {
            // Appending the flag gives the two theory cases' managers different ids, since Get
            // finds a manager by id.
            var m = new RelationManager("rm-errors-" + resume);
            Link l1 = new Link(), l2 = new Link { Fails = true }, l3 = new Link();
            foreach (var l in new[] { l1, l2, l3 }) m.RelationItemContainer.Add(l);

            // Trace: l1 succeeds and l2 throws. Without resume the result holds l1 and l2 (2
            // entries) and l3 is never called. With resume, l3 runs too, giving 3 entries.
            var result = m.UpdateDestination(null, resume);

            Assert.Equal(reported, result.Count);
            Assert.True(result[l1]);
            Assert.False(result[l2]);
            Assert.Equal(resume ? 1 : 0, l3.Calls.Count);
        }
    }
}
