// タブが切り替わった時
public delegate void TabControllerCallback();
