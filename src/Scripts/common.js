// Client functions that every page calls: SignOff() goes to the sign-in page when there is no session.
function SignOff() {
    window.location.href = '/Login.aspx';
}
