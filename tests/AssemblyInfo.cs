// The tests share WASAPI_DEVICE and the clipboard, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
