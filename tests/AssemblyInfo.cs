using Xunit;

// Windows Forms tests share the static Module1 and the window system: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
