// コンボボックスで選ばれた項目の番号
public delegate void ComboBoxClickCallback(int select_id);
