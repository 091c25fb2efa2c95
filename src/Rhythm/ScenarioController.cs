/*
 * Runs scripted rhythm tutorials as a table-driven step machine. The static constructor builds six
 * tables of ScenarioParam rows, and the instance constructor picks one by type and starts on its
 * first row. currentParam exposes the active row, and advanceParam moves on in one of three ways:
 * to the next row, to the row named by nextid, or to a row whose id is stored in val. isPlaying
 * follows the start and stop steps as they are reached. GetMassage serves the built-in dialogue
 * strings, and Wait turns a hundredths-of-a-second value into a delay that ends by setting
 * m_mainStep to 2.
 */
namespace Rhythm
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    internal class ScenarioController
    {
        /// <summary>
        /// Fifty dialogue strings carrying inline markup tags such as [chara:n], [face:n], colour
        /// tags, [wait:30] and [br]. The values in the TEXT rows of the tables fall within this
        /// array's index range, 0 to 49.
        /// </summary>
        private static readonly string[] testMessage = new string[] { "[chara:1][face:2][red][user_name][black]っていうのか。いい名前だな！[wait:30][br][black]これからよろしく！[wait:30][br]", "[chara:1][face:1][black]本番の前に、まずは、[red]ミュージカルの遊び方[black]を説明するね。[wait:30][br][black]音楽が始まると、マスが光るから注目してね！[wait:30][br]", "[chara:1][face:1][black]こんな風に[red]マーカーが中心で重なったら[black]タップ！[wait:30][br][black]マス内ならどこをタップしても大丈夫だよ。[wait:30][br]", "[chara:1][face:2][black]それじゃあ、やってみようか！ミュージックスタート！[wait:30][br]", "[chara:1][face:3][black]今のはタップするのが、ちょっと[red]早かった[black]みたいだ。[wait:30][br][black]マーカーが中央で重なるタイミングをよく見てタップしてね！[wait:30][br]", "[chara:1][face:3][black]今のはタップするのが、ちょっと[red]遅かった[black]みたいだ。[wait:30][br][black]マーカーが中央で重なるタイミングをよく見てタップしてね！[wait:30][br]", "[chara:1][face:3][black]今日は調子が悪いみたいだな。今は先に進めようか！[wait:30][br][red]タイミングの調整[black]も後で出来るから試してみてね。[wait:30][br]", "[chara:1][face:2][black]うん、すごく上手だね！[wait:30][br]", "[chara:1][face:2][black]タップするタイミングが合うとSCOREが増えるんだ。[wait:30][br]", "[chara:1][face:2][black]タップするタイミングがピッタリ合うと[red]PERFECT[black]！[wait:30][br][black]高いSCOREが出るから、PERFECTを狙ってみよう！[wait:30][br]", "[chara:3][face:1][black]ふふっ了解。次は俺から、[red]長押しの説明[black]をするね。[wait:30][br][black]まずは俺がやってみるから、マスを見ててね。[wait:30][br]", "[chara:3][face:1][black]わかったかな？マーカーが[red]中央に来た時にタップ[black]して、[wait:30][br][chara:3][face:1][red]水色の帯が消える[black]まで、[red]長押し[black]するんだ。[wait:30][br]", "[chara:3][face:2][black]それじゃあ、やってみようか。[wait:30][br]", "[chara:3][face:2][black]うん…素晴らしいよ！[wait:30][br][black]これからの君の活躍が目に浮かぶようだ！[wait:30][br]", "[chara:3][face:3][black]今のは入るタイミングがちょっと[red]早かった[black]みたいだね。[wait:30][br][black]マーカーが中央で重なった時にタップするのがポイントだよ。[wait:30][br]", "[chara:3][face:3][black]今のは入るタイミングがちょっと[red]遅かった[black]みたいだね。[wait:30][br][black]マーカーが中央で重なった時にタップするのがポイントだよ。[wait:30][br]", "[chara:3][face:3][black]今のは離すタイミングがちょっと[red]早かった[black]みたいだね。[wait:30][br][black]水色の帯が消えるまで、長押ししてね。[wait:30][br]", "[chara:3][face:2][red]帯が消えた後も押してて大丈夫[black]だよ。[wait:30][br]", "[chara:3][face:2][black]それじゃあもう1回やってみようか。[wait:30][br]", "[chara:3][face:1][black]最後に[red]連続押しの練習[black]をしてみよう。[wait:30][br][black]まず俺がやってみるから、マスをよく見ててね。[wait:30][br]", "[chara:6][face:1][black]あっ！始まる前にもう1つだけ！[wait:30][br]", "[chara:6][face:1][red]タフネスゲージ[black]に注目！[wait:30][br][black]判定が[blue]BAD[black]や[blue]MISS[black]になると、ゲージが減っていくよ。[wait:30][br]", "[chara:6][face:2][black]それでは、大変お待たせしました！[wait:30][br][black]ミュージカルスタート！[wait:30][br]", "[chara:7][face:1][black]ミュージカルが成功すると、[wait:30][br][black]プレイ成績に応じてごほうびが貰えるよ！[wait:30][br]", "[chara:7][face:1][black]最初に主演候補として出てきた7人専用のドラマらしいぜ。[wait:30][br][black]とりあえず[red]気になったやつは主演[black]にしろってことだな！[wait:30][br]", "[chara:7][face:2][black]ミュージカルを遊ぶとラブptが貯まって、[wait:30][br][black]チーム内の[red]主演キャスト[black]との絆[red]「ラブLv」がアップ[black]するよ。[wait:30][br]", "[chara:7][face:1][black]最後に手伝ってくれた助っ人にフレンド申請しよう！[wait:30][br][black]フレンドが増えるといいことがたーくさんあるらしいぜ！[wait:30][br]", "[chara:1][face:2][black]それじゃあもう1回やってみよう！[wait:30][br]", "[chara:6][face:1][red]ゲージが0[black]になると[red]ゲームオーバー[black]になるんだけど、[wait:30][br][black]今回はタフネスが0にならないから安心して遊んでね。[wait:30][br]", "[chara:7][face:1][red]SCOREの高さ[black]によって[red]ランク報酬[black]が、[wait:30][br][green]沢山コンボ[black]がつながれば[green]コンボ報酬[black]が貰えるんだ。[wait:30][br]", "[chara:7][face:2][red]Lvが上がる[black]と、カレとのドキドキ[red]恋愛ドラマ[black]が見れるよ！[wait:30][br][chara:7][face:3][black]ってなななんだ[red]恋愛[black]って！スッゲー気になんだけど！[wait:30][br]", "[chara:1][face:1][black]マス内ならどこをタップしても大丈夫だよ！[wait:30][br]", "[chara:1][face:1][black][red]水色の帯が消えるまで、長押し[black]しよう！[wait:30][br]", "[chara:1][face:2][black]ミュージックスタート！[wait:30][br]", "[chara:1][face:1][black]それじゃあ、[red]ミュージカルの練習[black]を始めるよ。[wait:30][br][black]音楽が始まると、マスが光るから注目してね！[wait:30][br]", "[chara:1][face:2][black]うん、バッチリだな！[wait:30][br]", "[chara:3][face:2][black]これでミュージカルの練習は終了だよ。[wait:30][br]", "[chara:1][face:2][black]応用編で、２つのマスを同時に押すタイプもあるよ。[wait:30][br][red]紫の輪[black]のマーカーが出るから、よく見ててね！[wait:30][br]", "[chara:1][face:1][black]マーカーが中心で重なった時に押すのはさっきと一緒！[wait:30][br][black]同時押しは応用編だから、今回は紹介だけにしておくね！[wait:30][br] ", "[chara:1][face:2][black]さて次の練習は…そうだ！[wait:30][br][black]折角だから蒼星にお願いしようかな。おーい蒼星！[wait:30][br]", "[chara:3][face:1][black]こんな風に、マーカーが[red]同じマスに連続[black]でやってくるよ。[wait:30][br][red]マーカーが中央に来た時[black]に合わせて、続けてタップしてね。[wait:30][br][black]", "[chara:3][face:2][black]これをクリアするなんて…すごいな…！[wait:30][br][black]もう俺が教えることは何もないよ！", "[chara:3][face:2][black]それじゃあ練習を切りあげて事務所の案内に戻ろうか。[wait:30][br]", "[chara:3][face:3][black]今のはタップするのが、ちょっと[red]早かった[black]みたいだね。[wait:30][br][black]マーカーが中央で重なった時にタップするのがポイントだよ。[wait:30][br]", "[chara:3][face:3][black]今のはタップするのが、ちょっと[red]遅かった[black]みたいだね。[wait:30][br][black]マーカーが中央で重なった時にタップするのがポイントだよ。[wait:30][br]", "[chara:3][face:2][black]それじゃあもう1回やってみようか。[wait:30][br]", "[chara:3][face:1][black]それじゃあ、やってみようか。[wait:30][br]", "[chara:7][face:2][black]おつかれ！初めてのミュージカル、スゲー良かったよ！[wait:30][br][black]ここからは、俺が説明すんな！[wait:30][br]", "[chara:1][face:1][red]紫の輪[black]のマーカーが出るから、よく見ててね！[wait:30][br]", "[chara:1][face:1][black]同時押しは応用編だから、今回は紹介だけにしておくね！[wait:30][br] " };
        /// <summary>
        /// Each table is filled once by the static constructor. Tables 2 to 6 are short straight
        /// sequences that open, show text and finish. Table 1 is the long branching sequence with
        /// replay loops.
        /// </summary>
        public static readonly List<ScenarioParam> ScenarioParamTbl6;
        public static readonly List<ScenarioParam> ScenarioParamTbl5;
        public static readonly List<ScenarioParam> ScenarioParamTbl4;
        public static readonly List<ScenarioParam> ScenarioParamTbl3;
        public static readonly List<ScenarioParam> ScenarioParamTbl2;
        public static readonly List<ScenarioParam> ScenarioParamTbl1;
        /// <summary>
        /// Indexed by the constructor's type argument. Slot 0 is null and slots 1 to 6 hold
        /// ScenarioParamTbl1 to ScenarioParamTbl6, so only types 1 through 6 select a table.
        /// </summary>
        private static readonly List<ScenarioParam>[] ScenarioParamTblAll;
        /// <summary>
        /// Holds a reference to the shared static list, not a copy, so every controller built with
        /// the same type walks the same rows.
        /// </summary>
        private readonly List<ScenarioParam> ScenarioParamTbl;
        private ScenarioParam m_currentParam;
        /// <summary>
        /// Changed only by advanceParam when it lands on a start or stop step; other step types
        /// leave it as it was.
        /// </summary>
        private bool m_isPlaying;
        /// <summary>
        /// Step-local counters for the current row. advanceParam resets both to 0 on every move,
        /// and Wait sets m_mainStep to 2 when its delay ends.
        /// </summary>
        public int m_mainStep;
        public int m_subStep;
        public int m_missNum;

        /// <summary>
        /// Selects the table for type and starts on its first row, which is the INIT step in every
        /// table. A type of 0 selects the null slot of ScenarioParamTblAll.
        /// </summary>
        public ScenarioController(int type)
        {
            this.ScenarioParamTbl = ScenarioParamTblAll[type];
            this.m_currentParam = this.ScenarioParamTbl[0];
        }

        /// <summary>
        /// Each row reads ScenarioParam(id, nextid, type, val). id is a label that jumps look up. A
        /// nextid of -1 falls through to the following row; any other nextid jumps to the first row
        /// with that id. val holds the step's arguments, and branching steps keep their target row
        /// ids there, picked by advanceParam(index). The C# static field initializer for
        /// testMessage runs before this body.
        /// </summary>
        static ScenarioController()
        {
            List<ScenarioParam> list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x1a }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            // FINISH carries nextid 0, so advancing past it jumps to the first id-0 row, which is
            // the INIT step at index 0.
            list.Add(new ScenarioParam(0, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl6 = list;
            list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x19 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 30, 0x18 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl5 = list;
            list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x18 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl4 = list;
            list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_SET, new int[] { 2 }));
            // One TEXT step may list several values in order, here 47, 23 and 29.
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x2f, 0x17, 0x1d }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl3 = list;
            list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 20 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.FOCUS_LIFE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x15, 0x1c }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.FOCUS_HIDE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x16 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl2 = list;
            list = new List<ScenarioParam>();
            list.Add(new ScenarioParam(0, -1, ScenarioType.INIT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_SET, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.CUSTOM_RHYTHM, new int[1]));
            // Branch point: both values are ids of the next two rows. advanceParam(0) goes to id
            // 0x15 and advanceParam(1) goes to id 0x16, and each of those TEXT rows rejoins at id
            // 20 through its nextid.
            list.Add(new ScenarioParam(0, -1, ScenarioType.JUDGE_BY_MODE_SUB, new int[] { 0x15, 0x16 }));
            list.Add(new ScenarioParam(0x15, 20, ScenarioType.TEXT, new int[] { 0, 1 }));
            list.Add(new ScenarioParam(0x16, 20, ScenarioType.TEXT, new int[] { 0x22 }));
            list.Add(new ScenarioParam(20, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM_AUTO, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAYING_JUDGE_PROCESS, new int[] { 2, 0 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 2, 3 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM, new int[1]));
            // Branch labelled id 1 so that replays can return here. The entries from index 1 on
            // are row ids 2 to 7. advanceParam(1) reaches the STOP_RHYTHM row with id 2, and
            // advanceParam(2) reaches the retry dialogue at id 3. Indexes 3 to 5 reach the TEXT
            // rows 4 to 6, and index 6 reaches the TEXT_CLOSE row at id 7.
            list.Add(new ScenarioParam(1, -1, ScenarioType.PLAYING_JUDGE_RESULT, new int[] { 3, 2, 3, 4, 5, 6, 7 }));
            list.Add(new ScenarioParam(2, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_EFFECT, new int[1]));
            // After this text, nextid 8 skips the retry rows and resumes at FOCUS_SCORE.
            list.Add(new ScenarioParam(0, 8, ScenarioType.TEXT, new int[] { 7 }));
            // Of its values, id 0x36 leads to TEXT_CLOSE and a replay, and id 8 continues to the
            // scoring explanation.
            list.Add(new ScenarioParam(3, -1, ScenarioType.OPEN_RETRY_DIALOGUE, new int[] { 0, 0x36, 8 }));
            // Each of these three texts ends at the miss-count check with id 0x34 through its
            // nextid.
            list.Add(new ScenarioParam(4, 0x34, ScenarioType.TEXT, new int[] { 4 }));
            list.Add(new ScenarioParam(5, 0x34, ScenarioType.TEXT, new int[] { 5 }));
            list.Add(new ScenarioParam(6, 0x34, ScenarioType.TEXT, new int[] { 5 }));
            // This retry row closes the text window before the rhythm is replayed.
            list.Add(new ScenarioParam(7, -1, ScenarioType.TEXT_CLOSE, null));
            // Replaying jumps back through nextid 1 to the judge row, closing the loop: judge,
            // text, miss-count check, close, play, judge again.
            list.Add(new ScenarioParam(0, 1, ScenarioType.PLAY_RHYTHM, new int[1]));
            // advanceParam(0) goes to TEXT row 0x35, which continues through TEXT_CLOSE at id 7
            // and replays. advanceParam(1) goes to the retry dialogue at id 3.
            list.Add(new ScenarioParam(0x34, -1, ScenarioType.JUDGE_BY_MISS_COUNT, new int[] { 0x35, 3 }));
            list.Add(new ScenarioParam(0x35, 7, ScenarioType.TEXT, new int[] { 0x1b }));
            list.Add(new ScenarioParam(0x36, -1, ScenarioType.TEXT_CLOSE, null));
            // Reached from the retry dialogue's replay choice; like row id 7's path it returns to
            // the judge row with id 1.
            list.Add(new ScenarioParam(0, 1, ScenarioType.PLAY_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(8, -1, ScenarioType.FOCUS_SCORE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_BGM, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 8 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.FOCUS_HIDE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.FOCUS_TAP_RESULT, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 9 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.FOCUS_HIDE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x25 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.CUSTOM_RHYTHM, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM_AUTO, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAYING_JUDGE_PROCESS, new int[] { 1, 200 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x26, 0x27 }));
            list.Add(new ScenarioParam(0x80, -1, ScenarioType.TEXT, new int[] { 10 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.CUSTOM_RHYTHM, new int[] { 2 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM_AUTO, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAYING_JUDGE_PROCESS, new int[] { 2, 500, 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 11 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x11 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 12 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM, new int[2]));
            // Branch for the long-press section. Its targets are 12, which stops the rhythm, and
            // 0x10, 15 and 14, which go to the TEXT rows with those ids.
            list.Add(new ScenarioParam(11, -1, ScenarioType.PLAYING_JUDGE_RESULT, new int[] { 3, 12, -1, 0x10, 15, 14 }));
            list.Add(new ScenarioParam(12, -1, ScenarioType.STOP_RHYTHM, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            // On this path nextid 0x3e jumps over the retry rows to TEXT 13, which then goes on to
            // id 0x12.
            list.Add(new ScenarioParam(0, 0x3e, ScenarioType.PLAY_EFFECT, new int[1]));
            // Retry dialogue for the long-press section: id 0x3d replays, and id 0x12 moves on to
            // the repeated-tap section.
            list.Add(new ScenarioParam(13, -1, ScenarioType.OPEN_RETRY_DIALOGUE, new int[] { 1, 0x3d, 0x12 }));
            // Texts 14 and 15 both jump to the miss-count check at id 60.
            list.Add(new ScenarioParam(14, 60, ScenarioType.TEXT, new int[] { 14 }));
            list.Add(new ScenarioParam(15, 60, ScenarioType.TEXT, new int[] { 15 }));
            list.Add(new ScenarioParam(0x10, -1, ScenarioType.TEXT, new int[] { 0x10 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.IMAGE_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 0x11 }));
            // nextid 60 sends the 0x10 path to the same miss-count check after its extra text.
            list.Add(new ScenarioParam(0, 60, ScenarioType.IMAGE_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0x11, -1, ScenarioType.TEXT, new int[] { 0x2d }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            // Replaying returns to the section's judge row, id 11.
            list.Add(new ScenarioParam(0, 11, ScenarioType.PLAY_RHYTHM, new int[] { 1, 0 }));
            // advanceParam(0) goes to id 0x11 for a hint text and a replay, and advanceParam(1)
            // goes to the retry dialogue at id 13.
            list.Add(new ScenarioParam(60, -1, ScenarioType.JUDGE_BY_MISS_COUNT, new int[] { 0x11, 13 }));
            list.Add(new ScenarioParam(0x3d, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, 11, ScenarioType.PLAY_RHYTHM, new int[2]));
            list.Add(new ScenarioParam(0x3e, 0x12, ScenarioType.TEXT, new int[] { 13 }));
            list.Add(new ScenarioParam(0x12, -1, ScenarioType.TEXT, new int[] { 0x13 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.CUSTOM_RHYTHM, new int[] { 3 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] { 1 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM_AUTO, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAYING_JUDGE_PROCESS, new int[] { 5, 350 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT, new int[] { 40 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, -1, ScenarioType.PLAY_RHYTHM, new int[2]));
            // Branch for the repeated-tap section. Id 0x48 waits and then stops the rhythm, and
            // 0x4a and 0x4b pick hint texts. 0x4a appears at both index 3 and index 5, so those
            // two outcomes share one response.
            list.Add(new ScenarioParam(0x47, -1, ScenarioType.PLAYING_JUDGE_RESULT, new int[] { 6, 0x48, -1, 0x4a, 0x4b, 0x4a }));
            list.Add(new ScenarioParam(0x48, -1, ScenarioType.WAIT, new int[] { 30 }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.STOP_RHYTHM, new int[1]));
            list.Add(new ScenarioParam(0, -1, ScenarioType.WAIT, new int[] { 100 }));
            // nextid 0x52 skips the retry rows and goes to the closing text.
            list.Add(new ScenarioParam(0, 0x52, ScenarioType.PLAY_EFFECT, new int[1]));
            // Retry dialogue for the last section: id 0x51 replays, and id 0x53 moves on to the
            // final branch.
            list.Add(new ScenarioParam(0x49, -1, ScenarioType.OPEN_RETRY_DIALOGUE, new int[] { 2, 0x51, 0x53 }));
            list.Add(new ScenarioParam(0x4a, 80, ScenarioType.TEXT, new int[] { 0x2b }));
            list.Add(new ScenarioParam(0x4b, 80, ScenarioType.TEXT, new int[] { 0x2c }));
            list.Add(new ScenarioParam(0x4d, -1, ScenarioType.TEXT, new int[] { 0x2d }));
            list.Add(new ScenarioParam(0, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, 0x47, ScenarioType.PLAY_RHYTHM, new int[] { 1, 0 }));
            // advanceParam(0) goes to id 0x4d for a hint and a replay, and advanceParam(1) goes to
            // the retry dialogue at id 0x49.
            list.Add(new ScenarioParam(80, -1, ScenarioType.JUDGE_BY_MISS_COUNT, new int[] { 0x4d, 0x49 }));
            list.Add(new ScenarioParam(0x51, -1, ScenarioType.TEXT_CLOSE, null));
            list.Add(new ScenarioParam(0, 0x47, ScenarioType.PLAY_RHYTHM, new int[2]));
            list.Add(new ScenarioParam(0x52, -1, ScenarioType.TEXT, new int[] { 0x29 }));
            // Final branch: id 0x20 or id 0x21 picks one of two closing texts, and both end at
            // FINISH with id 0x3e7 (999).
            list.Add(new ScenarioParam(0x53, -1, ScenarioType.JUDGE_BY_MODE_SUB, new int[] { 0x20, 0x21 }));
            list.Add(new ScenarioParam(0x20, 0x3e7, ScenarioType.TEXT, new int[] { 0x2a }));
            list.Add(new ScenarioParam(0x21, 0x3e7, ScenarioType.TEXT, new int[] { 0x24 }));
            list.Add(new ScenarioParam(0x3e7, 0, ScenarioType.FINISH, null));
            ScenarioParamTbl1 = list;
            ScenarioParamTblAll = new List<ScenarioParam>[] { null, ScenarioParamTbl1, ScenarioParamTbl2, ScenarioParamTbl3, ScenarioParamTbl4, ScenarioParamTbl5, ScenarioParamTbl6 };
        }

        /// <summary>
        /// Returns the string at idx. Only index 0 gets its [user_name] tag replaced with the
        /// player's name from UserStatus. Every other index comes back as stored, tags included. An
        /// idx outside 0 to 49 throws like any array access.
        /// </summary>
        public static string GetMassage(int idx)
        {
            string str = testMessage[idx];
            if (idx == 0)
            {
                str = str.Replace("[user_name]", Singleton<UserStatus>.GetInstance().playerBasic.name);
            }
            return str;
        }

        public bool isPlaying
        {
            get
            {
                return this.m_isPlaying;
            }
        }
        public ScenarioParam currentParam
        {
            get
            {
                return this.m_currentParam;
            }
        }
        /// <summary>
        /// Resets both step counters, then picks the next row. A param of 0 or more branches to the
        /// row whose id equals val[param]. Otherwise a nextid of 0 or more jumps to that id, and
        /// otherwise the next row in list order is taken. Find returns the first row with a
        /// matching id, so id 0 resolves to the INIT row. Example: on table 1's row id 1, with val
        /// {3,2,3,4,5,6,7}, advanceParam(2) looks up id 3 and lands on the retry dialogue.
        /// </summary>
        public void advanceParam(int param = -1)
        {
            this.m_mainStep = 0;
            this.m_subStep = 0;
            if (param >= 0)
            {
                this.m_currentParam = this.ScenarioParamTbl.Find(item => item.id == this.m_currentParam.val[param]);
            }
            else if (this.m_currentParam.nextid >= 0)
            {
                this.m_currentParam = this.ScenarioParamTbl.Find(item => item.id == this.m_currentParam.nextid);
            }
            else
            {
                this.m_currentParam = this.ScenarioParamTbl[this.ScenarioParamTbl.IndexOf(this.m_currentParam) + 1];
            }
            // Playing state is updated on arrival at the new row. Play, auto-play and restart
            // steps set it; stop and pause steps clear it.
            switch (this.m_currentParam.type)
            {
                case ScenarioType.PLAY_RHYTHM:
                case ScenarioType.PLAY_RHYTHM_AUTO:
                case ScenarioType.RESTART_RHYTHM:
                    this.m_isPlaying = true;
                    break;
                case ScenarioType.STOP_RHYTHM:
                case ScenarioType.PAUSE_RHYTHM:
                    this.m_isPlaying = false;
                    break;
            }
        }

        /// <summary>
        /// Coroutine that waits time/100 seconds through Unity's scaled-time WaitForSeconds, so 100
        /// waits one second and 30 waits 0.3 seconds. It then sets m_mainStep to 2 to mark the
        /// delay as done.
        /// </summary>
        public IEnumerator Wait(float time)
        {
            yield return new WaitForSeconds(time / 100f);
            this.m_mainStep = 2;
            yield break;
        }
    }
}
