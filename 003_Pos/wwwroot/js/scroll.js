// Infinite scroll for the order lists (MainBoardOrder, FutureOrders, SearchOrdersDialog): when the page or any
// scrolling box under it comes within `threshold` px of its end, the component's [JSInvokable] OnScrollEnd is called.
// The handler goes away once the component's reference is disposed.
window.registerScrollEndHandler = (dotNetRef, threshold) => {
    let busy = false;
    const onScroll = (e) => {
        const box = e.target === document ? document.scrollingElement : e.target;
        if (busy || !box || box.scrollTop + box.clientHeight < box.scrollHeight - threshold) return;
        busy = true;
        dotNetRef.invokeMethodAsync('OnScrollEnd')
            .catch(() => document.removeEventListener('scroll', onScroll, true))
            .finally(() => busy = false);
    };
    document.addEventListener('scroll', onScroll, true);
};
