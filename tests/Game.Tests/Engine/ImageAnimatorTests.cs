using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Engine
{
    public class ImageAnimatorTests
    {
        [Fact]
        public void StepsFramesWhileActiveAndStopsWhenDeactivated()
        {
            var frames = Enumerable.Range(0, 10).Select(i => new Sprite { name = "walk" + i }).ToArray();
            ImageAnimator animator = null;
            Runner.Boot(() =>
            {
                var go = new GameObject("Animated");
                go.SetActive(false);
                animator = go.AddComponent<ImageAnimator>();
                animator.Animations = new[] { new ImageAnimator.Animation { Name = "walk", Frames = frames, FPS = 5 } };
                animator.InitAnimation = "walk";
                go.SetActive(true);
            });
            Assert.Same(frames[0], animator.Image.sprite);
            Runner.RunFor(0.5f);
            Assert.InRange(animator.CurrentFrame, 1, 4);
            Assert.Same(frames[animator.CurrentFrame], animator.Image.sprite);

            animator.gameObject.SetActive(false);
            var shown = animator.Image.sprite;
            Runner.RunFor(0.5f);
            Assert.False(animator.Playing);
            Assert.Same(shown, animator.Image.sprite);
        }
    }
}
