/*
 * Drives Co Tuong lessons through the tutorial by advancing the UI clock and tapping the board,
 * then checks the logged hints and the final position of the pieces. OpenBoard prepares each test
 * by making the user the table's own player and opening the gameplay state.
 */
using CoTuong.Messages;
using CoTuong.Parts;
using Games.Base;
using Games.Base.Tutorial;
using Xunit;
using Zero.Games.Engine;

namespace Talvavik.Tests
{
    public class TutorialTests
    {
        static void OpenBoard()
        {
            App.Start();
            Global.UserId = Table.Me;
            Global.Application = Games.Base.Games.CoTuong;
            App.Container.State = "cotuong-gameplay";
        }

        [Fact]
        public void Basic_lesson_runs_to_the_draw_by_tapping_each_hand()
        {
            OpenBoard();
            Tutorial.Show(TutorialType.CoTuongCoBan);
            // Board positions are indexed by cell, so the taps below point at specific cells.
            var pos = BanCo.Instance.PiecesPos();
            var hands = new[]
            {
                new Vector2(850, 130), new Vector2(450, 150), pos[81], pos[64], pos[67], pos[82], pos[65],
                pos[67], pos[31], pos[83], pos[67], pos[81], pos[72], new Vector2(850, 500)
            };
            foreach (var hand in hands)
            {
                // The 4500 ms wait comes before each tap, giving the lesson time to show its next
                // step.
                UiLoop.Advance(4500);
                // Each tap lands 10 pixels right of and below the listed point.
                App.Container.Tap(hand + new Vector2(10, 10));
            }
            Assert.Contains("hand Select at " + pos[81] + ": Chạm vào quân cờ để chọn quân đó", App.Output);
            Assert.Contains("hand Move at " + pos[31] + ": Chạm vào quân của đối thủ để ăn", App.Output);
            Assert.Contains("chieu shown", App.Output);
            // After all the taps these cells hold the moved pieces, and the listed cells are
            // empty.
            Assert.Equal(BlockType.Tinh, Table.At(67));
            Assert.Equal(BlockType.Ma, Table.At(65));
            Assert.Equal(BlockType.Xe, Table.At(72));
            Assert.Equal(BlockType.MaDen, Table.At(31));
            Assert.Equal(BlockType.PhaoDen, Table.At(22));
            Assert.Equal(BlockType.XeDen, Table.At(1));
            Assert.All(new[] { 0, 19, 20, 64, 81, 82, 83 }, i => Assert.Equal(BlockType.Empty, Table.At(i)));

            // Answering true brings up the draw 600 ms later. The tutorial closes only after a
            // further 3000 ms.
            Platform.Answer(true);
            UiLoop.Advance(600);
            Assert.Contains("draw shown", App.Output);
            Assert.DoesNotContain("tutorial closed", App.Output);
            UiLoop.Advance(3000);
            Assert.Contains("tutorial closed", App.Output);
        }

        [Fact]
        public void Another_tutorial_type_leaves_it_idle()
        {
            OpenBoard();
            // 99 is not a defined lesson, so even after 5000 ms no hand is shown.
            Tutorial.Show((TutorialType)99);
            UiLoop.Advance(5000);
            Assert.DoesNotContain("hand ", App.Output);
        }
    }
}
