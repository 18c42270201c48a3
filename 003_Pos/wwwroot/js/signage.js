// The players the digital signage page (Pages/DigitalSignage) drives: the <video> element it renders, and the YouTube or
// Vimeo embed it asks for inside the element it names; an embed calls the page's OnVideoEnded when it has played.
window.signage = (() => {
    let embed = null; // { frame, kind, onMessage, timer }

    const post = (message) => embed?.frame.contentWindow?.postMessage(JSON.stringify(message), '*');

    function playVideo(id, restart) {
        const video = document.getElementById(id);
        if (!video) return;
        if (restart) video.currentTime = 0;
        video.muted = true;
        video.play().catch(() => { });
    }

    function playEmbed(id, kind, videoId, dotnet) {
        destroy();
        const host = document.getElementById(id);
        if (!host) return;
        const frame = document.createElement('iframe');
        frame.allow = 'autoplay; fullscreen';
        frame.style.cssText = 'width:100%;height:100%;border:0;';
        frame.src = kind === 'vimeo'
            ? `https://player.vimeo.com/video/${encodeURIComponent(videoId)}?autoplay=1&muted=1&controls=0`
            : `https://www.youtube-nocookie.com/embed/${encodeURIComponent(videoId)}?autoplay=1&mute=1&controls=0&playsinline=1&enablejsapi=1`;
        let done = false;
        const ended = () => { if (!done) { done = true; dotnet.invokeMethodAsync('OnVideoEnded'); } };
        // The players' postMessage APIs: YouTube reports its state once told someone listens, Vimeo its events once asked.
        const onMessage = (e) => {
            if (e.source !== frame.contentWindow) return;
            let data;
            try { data = typeof e.data === 'string' ? JSON.parse(e.data) : e.data; } catch { return; }
            clearTimeout(current.timer);
            if (data?.event === 'ready') post({ method: 'addEventListener', value: 'ended' });
            if ((data?.event === 'onStateChange' && data.info === 0) || data?.info?.playerState === 0 || data?.event === 'ended') ended();
        };
        frame.addEventListener('load', () => post({ event: 'listening', id: videoId, channel: 'widget' }));
        window.addEventListener('message', onMessage);
        // A player that never answers (it could not be reached) is passed over, as the page passes over a video that fails.
        const current = embed = { frame, kind, onMessage, timer: setTimeout(ended, 30000) };
        host.appendChild(frame);
    }

    function replayEmbed() {
        if (embed?.kind === 'vimeo') { post({ method: 'setCurrentTime', value: 0 }); post({ method: 'play' }); }
        else if (embed) { post({ event: 'command', func: 'seekTo', args: [0, true] }); post({ event: 'command', func: 'playVideo', args: [] }); }
    }

    function destroy() {
        if (!embed) return;
        window.removeEventListener('message', embed.onMessage);
        clearTimeout(embed.timer);
        embed.frame.remove();
        embed = null;
    }

    return { playVideo, playEmbed, replayEmbed, destroy };
})();
