// 難易度ボタンを押した時: 押されたボタンと選ばれた難易度
public delegate void ModeBtnCallback(ModeBtnInfo btn, eQuestDifficultMode selected_mode);
